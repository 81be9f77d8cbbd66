using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.View.MainInterFace;

namespace Galletor.Hunter.Controller.MainInterface
{
    /// <summary>
    /// 聊天主界面. The chat screen: its channels are the view's own; this keeps the players the
    /// player whispers with, and plays the voice messages.
    /// </summary>
    public class MainInterfaceController : BasicSceneController<MainInterFaceView>
    {
        #region 单例模式
        public static MainInterfaceController Instance { get { return mInstance; } }

        private static readonly MainInterfaceController mInstance = new MainInterfaceController();
        #endregion

        /// <summary>
        /// The whisper list keeps the most recent MAX_PRIVATE_USER players.
        /// </summary>
        private const int MAX_PRIVATE_USER = 20;

        private readonly List<string[]> mPrivateChatUserList = new List<string[]>();

        /// <summary>
        /// The players of the whisper list, the latest first: { uid, name, "1" while a whisper of
        /// theirs is unread else "0" }.
        /// </summary>
        public List<string[]> PrivateChatUserList
        {
            get { return mPrivateChatUserList; }
        }

        public override void Show()
        {
            base.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
        }

        /// <summary>
        /// Puts user ({ uid, name, flag }) first in the whisper list, in place of the entry of
        /// the same player.
        /// </summary>
        public void AddIntoPriList(string[] user)
        {
            mPrivateChatUserList.RemoveAll(item => item[0] == user[0]);
            mPrivateChatUserList.Insert(0, user);
            if (mPrivateChatUserList.Count > MAX_PRIVATE_USER)
                mPrivateChatUserList.RemoveAt(mPrivateChatUserList.Count - 1);
        }

        /// <summary>
        /// Turns the chat to whispering with the player uid.
        /// </summary>
        public void PrivateChat(string uid, string name)
        {
            string[] user = { uid, name, "0" };
            AddIntoPriList(user);
            View.CurChoosePri = user;
        }

        /// <summary>
        /// Plays the voice message fileName, fetched from url.
        /// </summary>
        public void PlayVoice(string url, string fileName)
        {
            M6Main.Instance.StartCoroutine(playVoice(url, fileName));
        }

        private IEnumerator playVoice(string url, string fileName)
        {
            WWW www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error) || !IsViewAlive)
            {
                Debug.LogWarning("voice " + fileName + ": " + www.error);
                yield break;
            }
            AudioSource audio = View._microPhone.AudioS;
            audio.clip = www.GetAudioClip();
            audio.Play();
        }
    }
}
