/*
 * Drives the chat panel of the main interface: channel buttons call SetCurChannel, which sets the
 * title, the shown channel buttons and labels, joins the channel through ChatManager and rebuilds
 * the panel from that channel's cache. Every message, whether from a cache, a supplied list or
 * ChatManager's NewMessageReceived event, goes through AppedOneMsg. That method parses the JSON
 * payload, instantiates a bubble prefab and defers sizing to a coroutine, where SetGOSize or
 * SetVoiceSize stacks the bubble below the running _contentHeight and grows Txt_Content to match.
 * Two bottom bars, a text bar and a voice bar, share this logic, and _isVoicePanel decides which
 * bar's menus and buttons are touched.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using LitJson;

using T2PChat.Data;

using Galletor.Framework.Log;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.MainInterface;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Managers;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Attribute;

namespace Galletor.Hunter.View.MainInterFace
{
	[RequirePrefab("GUI/MainInterFace/MainInterFaceView")]
	public partial class MainInterFaceView : SceneBase
	{
		public Transform Tf_HidePanel;
		public ScrollRect SR_Content;
		public InputField Input_Chat;
		public Text Txt_ChatTitle;
		public Text Txt_Content;
		public GameObject Go_Channels;
		public GameObject Go_Channels2;
		public GameObject Go_PrivateList;
		public GameObject Go_PrivateList2;
		public Button BackMask;
		public Button BackMask2;
		public Button Btn_Send;
		public Button Btn_Channel;
		public Button Btn_Trumpet;
		public Button Btn_Whisper;
		public Button Btn_League;
		public Button Btn_World;
		public Button Btn_System;
		/// <summary>
		/// Built in Awake from the five text-bar channel buttons; ShowAllChannelBut hides the one
		/// matching the selected channel and shows the rest.
		/// </summary>
		private Button[] _channelBtns;
		public Button ChangeToVoiceBtn;
		public Button ChangeToInputBtn;
		public Button Btn_Channel2, Btn_Whisper2, Btn_League2, Btn_World2;
		/// <summary>
		/// The voice bar's three channel buttons; it has no trumpet or system button, so those
		/// channels map to other buttons here.
		/// </summary>
		private Button[] _channelBtns2;
		/// <summary>
		/// Label components found under each button's "Image" child in Awake; SetCurChannel copies
		/// a channel's label into image_Channel and image_Channel2 so the menu button shows the
		/// current choice.
		/// </summary>
		private MyText image_Channel, image_Channel2, image_Trumpet, image_Whisper, image_League, image_World, image_System;
		/// <summary>
		/// 队列:存放当前聊天框里的所有属性信息文本条
		/// </summary>
		private System.Collections.Generic.Queue<UnityEngine.GameObject> AttrMsgGOList = new System.Collections.Generic.Queue<UnityEngine.GameObject>();

		/// <summary>
		/// Assigned only in SetCurChannel, after its same-channel check, so while that check runs
		/// it still holds the previous channel.
		/// </summary>
		private ChatChannel _curChannel;
		/// <summary>
		/// Running vertical offset for the next bubble: reset to 0 on each rebuild, then raised by
		/// the header height plus 8 and by each bubble's height plus 15.
		/// </summary>
		private float _contentHeight;
		/// <summary>
		/// Selected private-chat partner as {id, name, flag}; the flag is "1" when a whisper from
		/// that user arrives and "0" once the user picks them.
		/// </summary>
		private string[] _curChoosePri;
		public MicroPhoneBtn _microPhone;
		/// <summary>
		/// World and loudspeaker share ChatChannel.World, so this flag alone tells them apart; only
		/// OnTrumpetBtn sets it and every other channel button clears it.
		/// </summary>
		private bool _isHorn = false;
		/// <summary>
		/// True while the voice bar ("Bottom2") is shown instead of the text bar ("Bottom").
		/// </summary>
		private bool _isVoicePanel;

		public string[] CurChoosePri
		{
			get
			{
				return _curChoosePri;
			}
			set
			{
				// Setting a partner always switches to Whisper, whose history is rebuilt even when
				// Whisper is already current.
				_curChoosePri = value;
				SetCurChannel(ChatChannel.Whisper);
			}
		}

		public bool IsHorn
		{
			get
			{
				return _isHorn;
			}
		}

		public ChatChannel CurChannel
		{
			get
			{
				return _curChannel;
			}
		}

		/// <summary>
		/// Rebuilds the panel from a supplied list without touching _curChannel, using the same
		/// header-then-messages layout as SetCurChannel.
		/// </summary>
		public void ShowChatList(List<ChatMessage> MsgList)
		{
			this.Txt_Content.transform.DestoryAllChildren();
			_contentHeight = 0f;

			// The ChatContent prefab becomes the first child and reserves its preferred height
			// plus 8 before any bubble is stacked.
			GameObject go = Instantiate(Resources.Load<GameObject>("GUI/MainInterface/ChatContent"));
			go.transform.SetParentTo(this.Txt_Content.transform);
			_contentHeight += go.GetComponent<Text>().preferredHeight + 8f;

			RectTransform rt = this.Txt_Content.GetComponent<RectTransform>();
			rt.sizeDelta = new Vector2(rt.sizeDelta.x, _contentHeight);

			foreach (var message in MsgList)
			{
				AppedOneMsg(message);
			}
		}

		/// <summary>
		/// Handler for ChatManager.NewMessageReceived, subscribed in OnEnable.
		/// </summary>
		private void Instance_NewMessageReceived(ChatMessage message)
		{
			// Every whisper from another user adds its sender to the private list with flag "1",
			// even when another channel is on screen.
			if (message.Channel == ChatChannel.Whisper && message.SenderId != UserModel.Instance.Uid)
			{
				string[] choose = { message.SenderId, message.SenderName, "1" };
				MainInterfaceController.Instance.AddIntoPriList(choose);
			}
			//在不同的频道显示不同的聊天记录
			if (message.Channel != _curChannel)
				return;
			// With a partner chosen, a whisper is shown only if it is the user's own or from that
			// partner; with no partner chosen all whispers pass.
			if (message.Channel == ChatChannel.Whisper && _curChoosePri != null && message.SenderId != UserModel.Instance.Uid && message.SenderId != _curChoosePri[0])
				return;
			AppedOneMsg(message);
		}

		private void SetCurChannel(ChatChannel channel)
		{
			//切换频道
			MessageCache tempCache = null;
			switch (channel)
			{
				case ChatChannel.System:
					Txt_ChatTitle.text = LanguageSystem.Instance.getText("MainInterFaceView", "system_channel");
					// The system case uses ShowAllChannelBut regardless of _isVoicePanel and
					// leaves image_Channel2 unchanged, since the voice bar has no system button.
					image_Channel.text = image_System.text;
					ShowAllChannelBut(Btn_System);
					// System reads InviteChatCache and joins the world channel rather than a
					// channel of its own.
					tempCache = ChatManager.Instance.InviteChatCache;
					ChatManager.Instance.JoinWorldChannel();
					break;
				case ChatChannel.League:
					Txt_ChatTitle.text = LanguageSystem.Instance.getText("MainInterFaceView", "league_channel");
					image_Channel.text = image_League.text;
					image_Channel2.text = image_League.text;
					if (!_isVoicePanel)
						ShowAllChannelBut(Btn_League);
					else
						ShowAllChannelInVoiceBut(Btn_League2);
					tempCache = ChatManager.Instance.LeagueChatCache;
					// League membership is keyed by the user's SocietyId turned into a string.
					ChatManager.Instance.JoinLeagueChannel(UserModel.Instance.SocietyId.ToString());
					break;
				case ChatChannel.Whisper:

					// Without a chosen partner the title is the generic whisper text and the cache
					// comes from GetWisperUserById(null).
					if (_curChoosePri == null)
					{
						Txt_ChatTitle.text = LanguageSystem.Instance.getText("MainInterFaceView", "whisper_channel");
						tempCache = ChatManager.Instance.GetWisperUserById(null);
					}
					else
					{
						Txt_ChatTitle.text = _curChoosePri[1];
						tempCache = ChatManager.Instance.GetWisperUserById(_curChoosePri[0]);
					}
					image_Channel.text = image_Whisper.text;
					image_Channel2.text = image_Whisper.text;
					if (!_isVoicePanel)
						ShowAllChannelBut(Btn_Whisper);
					else
						ShowAllChannelInVoiceBut(Btn_Whisper2);
					break;
				case ChatChannel.World:
					Txt_ChatTitle.text = LanguageSystem.Instance.getText("MainInterFaceView", "world_channel");
					if (!_isHorn)
					{
						image_Channel.text = image_World.text;
						image_Channel2.text = image_World.text;
						if (!_isVoicePanel)
							ShowAllChannelBut(Btn_World);
						else
							ShowAllChannelInVoiceBut(Btn_World2);
					}
					else
					{
						// In loudspeaker mode the text bar shows the loudspeaker label, while the
						// voice bar, lacking that button, shows World and hides its World button.
						image_Channel.text = image_Trumpet.text;
						image_Channel2.text = image_World.text;
						if (!_isVoicePanel)
							ShowAllChannelBut(Btn_Trumpet);
						else
							ShowAllChannelInVoiceBut(Btn_World2);
					}
					tempCache = ChatManager.Instance.WorldChatCache;
					ChatManager.Instance.JoinWorldChannel();
					break;
				default:
					break;
			}
			// Closes the channel menu, private list and mask of whichever bar is active.
			OnBackMaskClick();

			// Menus are closed and button states refreshed before this check, so re-selecting the
			// current channel still updates the panel. The rebuild is skipped unless the
			// loudspeaker is on or the channel is whisper, whose partner may have changed.
			// Loudspeaker and world share ChatChannel.World, so with _isHorn
			// set the world history is rebuilt even on the same channel.
			if (_curChannel == channel && !IsHorn && channel != ChatChannel.Whisper)
				return;

			// Example: world is current and the user taps World again with _isHorn false, so the
			// check above returns before this line and the history is kept.
			_curChannel = channel;

			// With no cache the old bubbles stay on screen although _curChannel has already
			// changed.
			if (tempCache == null)
				return;

			// Same rebuild as ShowChatList: clear all children, add the header, then append each
			// cached message in order.
			this.Txt_Content.transform.DestoryAllChildren();
			_contentHeight = 0f;

			GameObject go = Instantiate(Resources.Load<GameObject>("GUI/MainInterface/ChatContent"));
			go.transform.SetParentTo(this.Txt_Content.transform);
			_contentHeight += go.GetComponent<Text>().preferredHeight + 8f;

			RectTransform rt = this.Txt_Content.GetComponent<RectTransform>();
			rt.sizeDelta = new Vector2(rt.sizeDelta.x, _contentHeight);

			foreach (var message in tempCache.Messages)
			{
				AppedOneMsg(message);
			}

			//主界面文本框显示后，检查屏幕上的其他对话框是否需要退回到原位置
			EventManager.Instance.TriggerEvent(EventKey.OnDialogShowByServerData, new object[] { this });
		}

		/// <summary>
		/// Nothing is added while the view is inactive in the hierarchy, so no bubble or coroutine
		/// is created then.
		/// </summary>
		private void AppedOneMsg(ChatMessage message)
		{
			if (!gameObject.activeInHierarchy)
				return;
			string goName = string.Empty;

			NormalChatData chatData;
			try
			{
				// A leading "~" is stripped before parsing; a parse exception logs the error and
				// drops the message.
				if (message.Content.StartsWith("~"))
				{
					chatData = JsonMapper.ToObject<NormalChatData>(message.Content.Substring(1));
				}
				else
				{
					chatData = JsonMapper.ToObject<NormalChatData>(message.Content);
				}

			}
			catch (System.Exception ex)
			{
				MLogger.LogError("MainInterFaceView, AppendOneMsg, " + ex.Message, null);
				return;
			}

			// Chooses the self or other bubble prefab; for sender ids starting with "php" the
			// sender is taken from the payload's UID instead of SenderId.
			if (!message.SenderId.StartsWith("php"))
			{
				goName = (message.SenderId == UserModel.Instance.Uid) ? "GUI/Attribute/MessageItemSelf" : "GUI/Attribute/MessageItem";
			}
			else
			{
				goName = (chatData.UID == UserModel.Instance.Uid) ? "GUI/Attribute/MessageItemSelf" : "GUI/Attribute/MessageItem";
			}

			GameObject item = Instantiate(Resources.Load<GameObject>(goName));
			item.GetComponent<AttrMsgItem>().SetData(message);

			//以下关于聊天记录存储的代码都是为了解决性能的问题
			//由于我对上下文环境的熟悉程度还太欠缺，这段代码可能写的不太理想。
			//具体的逻辑为：维护一个队列，每当聊天框新来一条消息，就把新消息的item放进队列，然后判断当前聊天区
			//是否已经存在30条信息了，如果是，就从队列里拿出第一条消息，将它动态的删除掉。
			AttrMsgGOList.Enqueue(item);
			// Example: the 31st enqueue makes Count 31, so the oldest bubble is dequeued and
			// destroyed, leaving 30.
			if (AttrMsgGOList.Count > 30)
			{
				GameObject removeGOFromList = AttrMsgGOList.Dequeue();
				DelMsg(removeGOFromList);
			}

			// Layout and button wiring run later through InvokeLater, so the item is sized after
			// it has been created and filled by SetData.
			StartCoroutine(InvokeLater(() =>
			{
				if (item.gameObject == null)
					return;

				// 528 is the bubble width cap; messages with an action button get 440 to leave
				// room for it.
				int maxWidth = 528;
				if (message.Type == ChatMessageType.Recruit)
				{
					maxWidth = 440;
					// Recruit, team and scene-copy invite messages all reuse the same
					// Btns/ApplySocietyBtn child, each with its own click handler.
					GameObject _btnApplySocietyBtn = item.transform.Find("Btns/ApplySocietyBtn").gameObject;
					_btnApplySocietyBtn.SetActive(true);
					_btnApplySocietyBtn.GetComponent<Button>().onClick.AddListener(() =>
					{
						SocietyController.Instance.ApplySocietyInChat(chatData.SocietyID, chatData.SocietyName);
					});
				}
				else if (message.Type == ChatMessageType.FormTeam)
				{
					maxWidth = 440;
					GameObject _btnApplyTeamBtn = item.transform.Find("Btns/ApplySocietyBtn").gameObject;
					_btnApplyTeamBtn.SetActive(true);
					_btnApplyTeamBtn.GetComponent<Button>().onClick.AddListener(() =>
					{
						CombatUIController.Instance.ApplyTeam(chatData);
					});
				}
				else if (message.Type == ChatMessageType.SenceCopyInvite)
				{
					maxWidth = 440;
					GameObject inviteBtn = item.transform.Find("Btns/ApplySocietyBtn").gameObject;
					inviteBtn.SetActive(true);
					// The invite payload is decoded again to read TeamId, which must be present
					// and numeric, and isLock, which counts as false when absent.
					var json = LitJson.JsonParse.decode(message.Content.StartsWith("~") ? message.Content.Substring(1) : message.Content);
					int teamId = int.Parse(json["TeamId"].ToString());
					bool isLock = json.Contains("isLock") && bool.Parse(json["isLock"].ToString());
					inviteBtn.GetComponent<Button>().onClick.AddListener(() =>
					{
						// Locked teams prompt for a password before joining; open teams join with
						// an empty password.
						if (isLock)
						{
							DialogSystem.Instance.ShowInputDialog(
								LanguageSystem.Instance.getText("MainInterFaceView", "input_pwd"),
								LanguageSystem.Instance.getText("MainInterFaceView", "team_pwd"),
								DialogWidth.Mid, (string pswd) =>
								{
									JoinSenceTeam(teamId, pswd);
								});
						}
						else
						{
							JoinSenceTeam(teamId, string.Empty);
						}
					});
				}

				// Voice messages, marked either by message type or by payload Type 2, get the
				// fixed-height layout without a background.
				if (message.Type == ChatMessageType.UserVoice || chatData.Type == 2)
				{
					SetVoiceSize(item);
				}
				else
				{
					SetGOSize(item, maxWidth);
				}
			}));
		}

		/// <summary>
		/// The success callback only shows a localized notice; the returned member array is not
		/// used here.
		/// </summary>
		private void JoinSenceTeam(int teamId, string pswd)
		{
			Singleton<SenceCopyModel>.Instance.RequestJoinTeam(teamId, pswd, (SenceMemberVO[] res) =>
			{
				TopMsgController.Instance.showMsg(
					LanguageSystem.Instance.getText("MainInterFaceView", "team_joined"));
			});
		}

		/// <summary>
		/// Example with MaxWidth 528, text preferredWidth 200 and content height 60: 230 is under
		/// 528, so text is 200 wide, background 230 by 68, item 636 by 100, and _contentHeight
		/// grows by 115.
		/// </summary>
		private void SetGOSize(GameObject item, int MaxWidth)
		{
			item.transform.SetParentTo(this.Txt_Content.transform);

			Transform _tContent = item.transform.Find("Content");
			//由于还不知道聊天文本实际的高度，只能先设置一个临时的宽度，等获取了聊天文本实际的高度，然后再设置真正的宽度
			_tContent.GetComponent<RectTransform>().sizeDelta = new Vector2(MaxWidth - 17, _tContent.GetComponent<RectTransform>().sizeDelta.y);
			_tContent.GetComponent<ContentSizeFitter>().SetLayoutVertical();
			float content_height = _tContent.GetComponent<RectTransform>().rect.height;
			Text contentT = _tContent.GetComponent<Text>();

			Transform _bg = item.transform.Find("Bg");
			_bg.gameObject.SetActive(true);
			// 30 is the horizontal padding between text and background; long text is capped so the
			// background never exceeds MaxWidth.
			float final_width = contentT.preferredWidth + 30;
			if (final_width > MaxWidth)
				final_width = MaxWidth;
			_tContent.GetComponent<RectTransform>().sizeDelta = new Vector2(final_width - 30, content_height);
			_bg.GetComponent<RectTransform>().sizeDelta = new Vector2(final_width, content_height + 8);

			float final_height = content_height + 40;

			RectTransform itemRt = item.GetComponent<RectTransform>();
			// Bubbles stack top down: each sits at minus the current offset, with z fixed at 1.
			itemRt.localPosition = new Vector3(itemRt.localPosition.x, -_contentHeight, 1);
			itemRt.sizeDelta = new Vector2(636, final_height);
			item.GetComponent<LayoutElement>().preferredHeight = final_height;
			_contentHeight = _contentHeight + final_height + 15;

			RectTransform rt = this.Txt_Content.GetComponent<RectTransform>();
			rt.sizeDelta = new Vector2(rt.sizeDelta.x, _contentHeight);
		}

		/// <summary>
		/// Voice bubbles hide the background and are a fixed 70 high, so each adds 85 to
		/// _contentHeight.
		/// </summary>
		private void SetVoiceSize(GameObject item)
		{
			item.transform.SetParentTo(this.Txt_Content.transform);

			Transform _bg = item.transform.Find("Bg");
			_bg.gameObject.SetActive(false);

			int height = 70;
			RectTransform itemRt = item.GetComponent<RectTransform>();
			itemRt.localPosition = new Vector3(itemRt.localPosition.x, -_contentHeight, 1);
			itemRt.sizeDelta = new Vector2(636, height);
			_contentHeight = _contentHeight + height + 15;
			item.GetComponent<LayoutElement>().preferredHeight = height;

			RectTransform rt = this.Txt_Content.GetComponent<RectTransform>();
			rt.sizeDelta = new Vector2(rt.sizeDelta.x, _contentHeight);
		}

		/// <summary>
		/// Destroys a bubble evicted from the 30-item queue; null is ignored.
		/// </summary>
		private void DelMsg(GameObject item)
		{
			if (item != null && item.GetComponent<AttrMsgItem>() != null)
			{
				float msgHeight = item.GetComponent<AttrMsgItem>().itemHeight;
				Destroy(item);
			}
			if (item != null)
			{
				Destroy(item);
			}
		}

		/// <summary>
		/// Hides the selected channel's button and shows the others, so the menu lists only the
		/// alternatives; a button not in the array hides none.
		/// </summary>
		private void ShowAllChannelBut(Button but)
		{
			foreach (var item in _channelBtns)
			{
				item.gameObject.SetActive(item != but);
			}
		}

		private void ShowAllChannelInVoiceBut(Button but)
		{
			foreach (var item in _channelBtns2)
			{
				item.gameObject.SetActive(item != but);
			}
		}

		/// <summary>
		/// Opens the active bar's private list and fills it with one PrivateName entry per partner
		/// from MainInterfaceController; an empty list leaves it open but empty.
		/// </summary>
		private void SetPriUserList()
		{
			GameObject priList = _isVoicePanel ? Go_PrivateList2 : Go_PrivateList;
			priList.transform.DestoryAllChildren();
			priList.gameObject.SetActive(true);

			List<string[]> plist = MainInterfaceController.Instance.PrivateChatUserList;
			if (plist.Count == 0)
				return;

			int i = 0;
			foreach (string[] item in plist)
			{
				GameObject name = DisplayUtils.CreateUiToParent("GUI/MainInterface/PrivateName", priList.transform);
				name.transform.GetChild(0).GetComponent<Text>().text = item[1];
				if (item[2] == "1")
				{
					name.transform.GetChild(0).GetComponent<Text>().color = Color.red;
				}
				// Entries are named by 1-based position, which PriUserClick turns back into an
				// index into PrivateChatUserList, so that list must keep its order while the menu
				// is open.
				name.name = (i + 1).ToString();
				EventTriggerListener.Get(name).onClick = PriUserClick;
				i++;
			}
		}

		private void PriUserClick(GameObject go)
		{
			// Only the text bar's list is hidden here; SetCurChannel's OnBackMaskClick then closes
			// the menus of the active bar.
			Go_PrivateList.gameObject.SetActive(false);
			int index = int.Parse(go.name) - 1;
			_curChoosePri = MainInterfaceController.Instance.PrivateChatUserList[index];
			// The flag is cleared on the array taken from the controller's list, and the array is
			// passed back to AddIntoPriList before switching to Whisper with this partner.
			_curChoosePri[2] = "0";
			MainInterfaceController.Instance.AddIntoPriList(_curChoosePri);
			SetCurChannel(ChatChannel.Whisper);
		}

		private void OnWorldBtn()
		{
			_isHorn = false;
			SetCurChannel(ChatChannel.World);
		}

		private void OnLeagueBtn()
		{
			_isHorn = false;
			SetCurChannel(ChatChannel.League);
		}

		/// <summary>
		/// Opens the partner list instead of switching; the switch to Whisper happens in
		/// PriUserClick.
		/// </summary>
		private void OnWhisperBtn()
		{
			_isHorn = false;
			SetPriUserList();
		}

		private void OnTrumpetBtn()
		{
			_isHorn = true;
			SetCurChannel(ChatChannel.World);
		}

		private void OnSystemBtn()
		{
			_isHorn = false;
			SetCurChannel(ChatChannel.System);
		}

		private void OnChanelBtn()
		{
			// Toggles only the channel menu; unlike OnChanelBtn2 it leaves BackMask as it is.
			Go_Channels.SetActive(!Go_Channels.activeSelf);
			//主界面文本框显示后，检查屏幕上的其他对话框是否需要退回到原位置
			EventManager.Instance.TriggerEvent(EventKey.OnDialogShowByServerData, new object[] { this });
		}

		private void OnChanelBtn2()
		{
			Go_Channels2.SetActive(!Go_Channels2.activeSelf);
			BackMask2.gameObject.SetActive(!BackMask2.gameObject.activeSelf);
		}

		/// <summary>
		/// Re-selecting _curChannel refreshes the button states and labels for the newly shown bar.
		/// </summary>
		private void OnChangeVoiceBtn()
		{
			_isVoicePanel = true;
			transform.Find("Bottom").gameObject.SetActive(false);
			transform.Find("Bottom2").gameObject.SetActive(true);
			SetCurChannel(_curChannel);
		}

		private void OnChangeInputBtn()
		{
			_isVoicePanel = false;
			transform.Find("Bottom2").gameObject.SetActive(false);
			transform.Find("Bottom").gameObject.SetActive(true);
			SetCurChannel(_curChannel);
		}

		private void OnBackMaskClick()
		{
			if (_isVoicePanel)
			{
				Go_Channels2.gameObject.SetActive(false);
				Go_PrivateList2.gameObject.SetActive(false);
				BackMask2.gameObject.SetActive(false);
			}
			else
			{
				Go_Channels.gameObject.SetActive(false);
				Go_PrivateList.gameObject.SetActive(false);
				BackMask.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Menus and masks start hidden and listeners are attached; the button arrays and label
		/// references must be built before SetCurChannel(World), which reads them.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			Go_Channels.SetActive(false);
			Go_Channels2.SetActive(false);
			Go_PrivateList.SetActive(false);
			Go_PrivateList2.SetActive(false);
			BackMask.gameObject.SetActive(false);
			BackMask2.gameObject.SetActive(false);
			Btn_Channel.onClick.AddListener(OnChanelBtn);
			Btn_Trumpet.onClick.AddListener(OnTrumpetBtn);
			Btn_Whisper.onClick.AddListener(OnWhisperBtn);
			Btn_League.onClick.AddListener(OnLeagueBtn);
			Btn_World.onClick.AddListener(OnWorldBtn);
			Btn_System.onClick.AddListener(OnSystemBtn);
			Btn_Channel2.onClick.AddListener(OnChanelBtn2);
			Btn_Whisper2.onClick.AddListener(OnWhisperBtn);
			Btn_League2.onClick.AddListener(OnLeagueBtn);
			Btn_World2.onClick.AddListener(OnWorldBtn);
			BackMask.onClick.AddListener(OnBackMaskClick);
			BackMask2.onClick.AddListener(OnBackMaskClick);
			ChangeToInputBtn.onClick.AddListener(OnChangeInputBtn);
			ChangeToVoiceBtn.onClick.AddListener(OnChangeVoiceBtn);
			_channelBtns = new Button[] { Btn_Trumpet, Btn_Whisper, Btn_League, Btn_World, Btn_System };
			_channelBtns2 = new Button[] { Btn_Whisper2, Btn_League2, Btn_World2 };
			image_Channel = Btn_Channel.transform.Find("Image").GetComponent<MyText>();
			image_Channel2 = Btn_Channel2.transform.Find("Image").GetComponent<MyText>();
			image_Trumpet = Btn_Trumpet.transform.Find("Image").GetComponent<MyText>();
			image_Whisper = Btn_Whisper.transform.Find("Image").GetComponent<MyText>();
			image_League = Btn_League.transform.Find("Image").GetComponent<MyText>();
			image_World = Btn_World.transform.Find("Image").GetComponent<MyText>();
			image_System = Btn_System.transform.Find("Image").GetComponent<MyText>();
			SetCurChannel(ChatChannel.World);
			// The lines below fill the input placeholder and button labels with localized text
			// from LanguageSystem.
			this.CachedTransform.Find("Bottom/InputField/Placeholder").GetComponent<Text>().text = LanguageSystem.Instance.getText("MainInterFaceView", "chatTips");
			string imageUrl = ResourceManager.GetPath(false, true, "Main/zi-anzhushuohua");
			this.CachedTransform.Find("Bottom2/VoiceSendBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-anzhushuohua");
			imageUrl = ResourceManager.GetPath(false, true, "Main/zi_xitong");
			this.CachedTransform.Find("Bottom/Channels/SystemBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_xitong");
			imageUrl = ResourceManager.GetPath(false, true, "Main/zi-shijie");
			this.CachedTransform.Find("Bottom/Channels/WorldBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-shijie");
			imageUrl = ResourceManager.GetPath(false, true, "Main/zi-shijie");
			this.CachedTransform.Find("Bottom2/ChannelBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-shijie");
			imageUrl = ResourceManager.GetPath(false, true, "Main/zi-shijie");
			this.CachedTransform.Find("Bottom2/Channels/WorldBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-shijie");
			imageUrl = ResourceManager.GetPath(false, true, "Main/zi-shijie");
			this.CachedTransform.Find("Bottom/ChannelBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-shijie");
			imageUrl = ResourceManager.GetPath(false, true, "Main/zi-gonghui");
			this.CachedTransform.Find("Bottom/Channels/LeagueBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-gonghui");
			imageUrl = ResourceManager.GetPath(false, true, "Main/zi-gonghui");
			this.CachedTransform.Find("Bottom2/Channels/LeagueBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-gonghui");
			imageUrl = ResourceManager.GetPath(false, true, "Main/zi-fasong");
			this.CachedTransform.Find("Bottom/SendBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-fasong");
			imageUrl = ResourceManager.GetPath(false, true, "Main/zi-laba");
			this.CachedTransform.Find("Bottom/Channels/TrumpetBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-laba");
			imageUrl = ResourceManager.GetPath(false, true, "Main/zi-siliao");
			this.CachedTransform.Find("Bottom/Channels/WhisperBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-siliao");
			imageUrl = ResourceManager.GetPath(false, true, "Main/zi-siliao");
			this.CachedTransform.Find("Bottom2/Channels/WhisperBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-siliao");
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// Removing before adding keeps exactly one subscription across repeated enables.
			ChatManager.Instance.NewMessageReceived -= Instance_NewMessageReceived;
			ChatManager.Instance.NewMessageReceived += Instance_NewMessageReceived;
		}

		protected override void OnDispose()
		{
			base.OnDispose();
			// OnDisable does not unsubscribe, so whispers arriving while hidden still reach the
			// private list, while AppedOneMsg skips them as inactive.
			ChatManager.Instance.NewMessageReceived -= Instance_NewMessageReceived;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			// Clears the microphone's audio clip whenever the view is disabled.
			_microPhone.AudioS.clip = null;
		}
	}

}
