/*
 * Keeps one chat connection alive across scene loads. Initialize checks the config, builds the
 * message factory, the processor and the packet processor, and registers the login, heartbeat and
 * error handlers; it must run before Connect or AddListener. Connect opens the socket and sends a
 * LoginRequest. After that, Update pumps incoming packets each frame and sends heartbeats once the
 * login is acknowledged. Subclasses extend it through OnInitialize, AddListener, Send and
 * ClearCache.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using T2PChat.Data;
using T2PChat.Data.Configs;
using T2PChat.Data.Messages;

namespace T2PChat {
  public class ChatClient : MonoBehaviour {
    #region Public, Read-Only Properties

    public bool IsConnected {
      get {
        // False before Initialize, because the packet processor does not exist yet.
        return this.mPacketProcessor != null && this.mPacketProcessor.IsConnected;
      }
    }

    /// <summary>
    /// Set by the login acknowledgement and cleared by Disconnect; heartbeats are sent only while
    /// it is true.
    /// </summary>
    public bool IsLogin { get; private set; }
    /// <summary>
    /// While true, Update neither sends heartbeats nor pumps packets.
    /// </summary>
    public bool SameIdLogin { get; set; }
    #endregion
    #region Public Methods

    public bool Connect() {
      if (!this.mIsInitialized) {
        throw new InvalidOperationException("Not initialized");
      }

      // The counter resets even when already connected, so the reconnect path in Update starts
      // from zero.
      this.mHeartbeatRequestCounter = 0;
      if (this.mPacketProcessor.IsConnected) {
        return true;
      }

      var connected = this.mPacketProcessor.Connect(this.mConfig.Host, this.mConfig.Port);
      // The login goes out only on a successful connect, and only then does Update start working.
      if (connected) {
        Debug.LogError("ChatClient Send + " + mConfig.Nickname + "|" + mConfig.UserId);
        var message = new LoginRequest {
          Nickname = this.mConfig.Nickname,
          ServerKey = this.mConfig.ServerKey,
          UserId = this.mConfig.UserId
        };

        this.Send(message);
        this.mIsWorking = true;
      }

      return connected;
    }

    /// <summary>
    /// mIsWorking stays true, so Update keeps pumping the packet processor, but with IsLogin false
    /// no heartbeat is sent.
    /// </summary>
    public void Disconnect() {
      this.IsLogin = false;
      this.ClearCache();
      if (this.mPacketProcessor != null && this.mPacketProcessor.IsConnected) {
        this.mPacketProcessor.Disconnect();
      }
    }

    /// <summary>
    /// OnInitialize runs before mIsInitialized is set, so calling Connect from it would throw.
    /// </summary>
    public void Initialize(ChatConfig config) {
      validateConfig(config);

      this.mConfig = config;
      this.mMessageFactory = new MessageFactory();
      this.mMessageProcessor = new MessageProcessor();
      this.mMessageProcessor.AddListener<LoginResponse>(this.onLoginAck);
      this.mMessageProcessor.AddListener<HeartbeatResponse>(this.onHeartbeatAck);
      this.mMessageProcessor.AddListener<ChatErrorResponse>(this.onChatError);
      this.mPacketProcessor = new PacketProcessor(this.mMessageFactory, this.mMessageProcessor);
      this.OnInitialize();
      this.mIsInitialized = true;
    }
    #endregion

    #region Protected Methods

    protected void AddListener<T>(MessageHandler<T> handler) where T : Message {
      this.mMessageProcessor.AddListener(handler);
    }

    protected void Awake() {
      DontDestroyOnLoad(this.gameObject);
    }

    protected void OnApplicationQuit() {
      if (this.IsConnected) {
        this.Disconnect();
      }
    }

    protected virtual void OnInitialize() { }

    protected void Send(Message message) {
      this.mPacketProcessor.Send(message);
    }

    protected void Update() {
      if (!this.mIsWorking) {
        return;
      }
      if (SameIdLogin != true)
      {
        // With HeartbeatInterval 10 and the last heartbeat at 100 s, the next check fires once
        // real time passes 110 s.
        if (this.IsLogin && Time.realtimeSinceStartup - this.mLastHeartbeatTime > this.mConfig.HeartbeatInterval)
        {
            // Above 1 means at least two heartbeats went unanswered. Only the socket is closed,
            // so Connect builds a new one and logs in again, and the new login rejoins the
            // channels; Connect resets the counter.
            if (mHeartbeatRequestCounter > 1)
            {
                this.mPacketProcessor.Disconnect();
                this.Connect();
            }
            else
            {
                this.heartbeat();
            }
        }
        this.mPacketProcessor.Update();
      }
    }
    
    protected virtual void ClearCache() {}

    #endregion

    #region Private Methods

    private void heartbeat() {
      // Each request raises the counter and each acknowledgement lowers it: the login sends one
      // (1), the ack returns it to 0, and two unanswered requests leave 2, which triggers the
      // reconnect.
      this.mHeartbeatRequestCounter++;
      this.mLastHeartbeatTime = Time.realtimeSinceStartup;
      var message = new HeartbeatRequest();
      this.Send(message);
    }

    private void onChatError(ChatErrorResponse message)
    {
        // A duplicate login drops the whole session, clearing IsLogin and the cache.
        if (message.Code == ChatErrorCode.LoginDuplicated)
        {
            this.Disconnect();
        }
    }
    
    
    private void onHeartbeatAck(HeartbeatResponse message) {
      // An acknowledgement with nothing pending is ignored, so the counter never goes below zero.
      if (this.mHeartbeatRequestCounter == 0) {
        return;
      }
      this.mHeartbeatRequestCounter--;
    }

    private void onLoginAck(LoginResponse message)
    {
      this.IsLogin = true;
		CombatUIController.Instance.SendMessage();
      // The first heartbeat starts the interval timer that Update measures from.
      this.heartbeat();
    }
    
    private static void validateConfig(ChatConfig config) {
      if (string.IsNullOrEmpty(config.Host)) {
        throw new ArgumentException("Invalid host.");
      }

      // Valid ports are 1 to 65535 inclusive.
      if (config.Port <= 0 || config.Port > 65535) {
        throw new ArgumentException("Invalid port.");
      }

      if (string.IsNullOrEmpty(config.ServerKey)) {
        throw new ArgumentException("Invalid server key.");
      }

      if (config.HeartbeatInterval <= 0F) {
        throw new ArgumentException("Invalid heartbeat interval.");
      }
    }
    #endregion

    #region Private Fields

    private ChatConfig mConfig;
    private int mHeartbeatRequestCounter;
    private bool mIsInitialized;
    private bool mIsWorking;
    private float mLastHeartbeatTime;
    private MessageFactory mMessageFactory;
    private MessageProcessor mMessageProcessor;
    private PacketProcessor mPacketProcessor;
    #endregion
  }
}
