/*
 * Renders one chat message row. SetData strips an optional leading '~' from the message Content,
 * parses the rest as JSON into NormalChatData, and updateView fills the name, society tag, GM
 * badge, portrait, VIP head icon and either a text line or a voice button from it. The row
 * destroys its own GameObject when the parsed sender does not match the message sender, unless the
 * sender id starts with "php". It also destroys itself when a voice entry has no address.
 * itemHeight, ClickHead and ClickVoiceMsg read the parsed data, so they depend on SetData having
 * run first.
 */
using UnityEngine;
using UnityEngine.UI;
using T2PChat.Data;
using LitJson;

using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.MainInterface;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Attribute
{
    public class AttrMsgItem : MonoBehaviour {
	
        public Text Txt_Name;
        public Text Txt_Content;
        public Button Btn_Voice;
        public Image Image_Photo;
        public Image Image_PhotoIcon;
        public ImgStrView ISV_Vip;
        public Image GM;
        private ChatMessage _data;

        public void Awake ()
        {
            // Localizes the apply button label once when the component wakes, before any message
            // data is set.
            transform.Find ("Btns/ApplySocietyBtn/Image").GetComponent<MyText> ().text = Singleton<LanguageSystem>.Instance.getText ("button", "apply");
        }

        /// <summary>
        /// Text rows take the laid-out content height plus 40. Voice rows (message type UserVoice
        /// or parsed Type 2) use a fixed 70. It reads _data and ChatUserData, so call it only after
        /// SetData.
        /// </summary>
        public float  itemHeight {
            get
            {
                if (_data.Type != ChatMessageType.UserVoice && ChatUserData.Type != 2) {
                    var height = Txt_Content.GetComponent<RectTransform> ().rect.height;
                    return height + 40f;
                } else {
                    return  70f;
                }
            }

        }

        public void SetData (ChatMessage data)
        {

            _data = data;
            try
            {
                // A leading '~' is dropped before parsing, e.g. "~{...}" becomes "{...}".
                string subContent = _data.Content;
                if(subContent.StartsWith("~"))
                {
                    subContent = subContent.Substring(1);
                }
                ChatUserData = JsonMapper.ToObject<NormalChatData> (subContent);
                updateView ();
            } catch (System.Exception) {
                // Any failure while parsing or building the view is swallowed here and only the
                // raw content is logged, which can leave the row partly filled.
                MLogger.LogError(_data.Content, null);
            }

        }

        NormalChatData ChatUserData;
        private void updateView ()
        {

            if (_data == null)
                return;

            // Keeps the row only if the payload UID equals SenderId and UName contains SenderName,
            // e.g. UName "Bob[x]" with SenderName "Bob"; otherwise the row is destroyed unless
            // SenderId starts with "php".
            if (ChatUserData.UID != _data.SenderId || !ChatUserData.UName.Contains (_data.SenderName)) {
                if (!_data.SenderId.StartsWith ("php")) {
                    Destroy (gameObject);
                    return;
                }
            }
            Txt_Name.text = ChatUserData.UName;
            if (ChatUserData.SocietyID != 0) {
                // Appends the society name in fuchsia rich text when SocietyID is nonzero.
                Txt_Name.text += "<color=fuchsia>[" + ChatUserData.SocietyName + "]</color>";
            }


            // The GM badge follows any occurrence of "GM" in the name.
            if (ChatUserData.UName.Contains ("GM")) {
                GM.gameObject.SetActive (true);
            } else {
                GM.gameObject.SetActive (false);
            }

            string photoPath = string.Empty;

            // Sex values 1, 2 and 3 choose distinct portraits; any other value falls back to the
            // male one.
            switch (ChatUserData.Sex) {
                case 1:
                    photoPath = "icon/man_74";
                    break;
                case 2:
                    photoPath = "icon/woman_74";
                    break;
                case 3:
                    photoPath = "icon/barbarian_74";
                    break;
                default:
                    photoPath = "icon/man_74";
                    break;
            }
                
            Image_Photo.overrideSprite = ResourcesUtil.Load(photoPath, typeof(Sprite)) as Sprite;
                
            // 对玩家头像的处理
            if (Image_PhotoIcon.GetComponent<Button> () != null) {
                // Clearing listeners first keeps a single ClickHead handler when the same row is
                // filled again.
                Image_PhotoIcon.GetComponent<Button> ().onClick.RemoveAllListeners ();
                Image_PhotoIcon.GetComponent<Button> ().onClick.AddListener (ClickHead);
            }

            // VIP level 0 maps to head icon 1, and other levels use their own number, e.g. 5 loads
            // icon/headIcon/5.
            var vipStr = ChatUserData.VipLv == 0 ? "1" : ChatUserData.VipLv.ToString();
            Image_PhotoIcon.overrideSprite = ResourcesUtil.LoadSprite("icon/headIcon/" + vipStr);

            // 对玩家VIP的处理
            ISV_Vip.SetValue(ChatUserData.VipLv, false, ImgStrView.PivotType.Left);
            if (_data.Type != ChatMessageType.UserVoice && ChatUserData.Type != 2) {
                string str = ChatUserData.Content;
                Txt_Content.text = str;
                Txt_Content.gameObject.SetActive (true);
                Btn_Voice.gameObject.SetActive (false);
            } else {
                Txt_Content.gameObject.SetActive (false);
                Btn_Voice.gameObject.SetActive (true);
                // In the voice case the payload Content is itself JSON holding Address, FileName
                // and Length.
                JsonData voiceData = JsonParse.decode (ChatUserData.Content);
                // The voice entry is destroyed when the Address field is false or an empty string.
                JsonData address = voiceData ["Address"];
                if (address.IsBoolean ? !(bool)address : string.IsNullOrEmpty (address.GetType<string> ())) {
                    Destroy (gameObject);
                    return;
                }
                _voiceUrl = voiceData ["Address"].GetType<string> ();
                _voiceFilename = voiceData ["FileName"].GetType<string> ();
                // The label shows Length followed by a double quote, e.g. 12 becomes 12".
                Btn_Voice.transform.Find ("Text").GetComponent<Text> ().text = voiceData ["Length"] + "\"";
                Btn_Voice.onClick.RemoveAllListeners ();
                Btn_Voice.onClick.AddListener (ClickVoiceMsg);
            }
        }

        //点击头像，打开详细信息
        private void ClickHead ()
        {
            Vector3 position = Input.mousePosition;
            bool[] enables = new bool[] { true, false, false, false, true, false };
            // Opens the member action list at the pointer position with six enable flags. Only the
            // ViewInfo and AddFriend choices are handled; the others do nothing.
            DialogSystem.Instance.ShowSocietyMemberBtnList (
                position, null, delegate(MemberBtnListDialog.ButtonName name) {
                    switch (name) {
                        case MemberBtnListDialog.ButtonName.ViewInfo:
                            // Shows the sender's profile, then returns to the main interface when
                            // that view's callback fires.
                            AttributeController.Instance.ShowUser(ChatUserData.UID, delegate {
                                MainInterfaceController.Instance.Show();
                            });
                            break;
                        case MemberBtnListDialog.ButtonName.AddFriend:
                            // UID is parsed as an int here, so a non-numeric UID makes int.Parse
                            // throw.
                            Singleton<Galletor.Hunter.Model.Friends.FriendModel>.Instance.AddFriend(int.Parse(ChatUserData.UID));
                            break;
                        default:
                            break;
                    }
                }, enables
            );

        }

        /// <summary>
        /// Set only in the voice branch of updateView and passed to PlayVoice by ClickVoiceMsg.
        /// </summary>
        string _voiceUrl;
        string _voiceFilename;

        private void ClickVoiceMsg ()
        {
            MainInterfaceController.Instance.PlayVoice (_voiceUrl, _voiceFilename);
        }

    }
}
