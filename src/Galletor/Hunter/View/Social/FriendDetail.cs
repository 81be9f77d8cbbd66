/*
 * Fills one friend-list row from a JSON friend record and wires its two buttons. InitInfo stores
 * the record, binds the buttons, then writes the VIP badge, name, level, battle value and last
 * login date. The stored record is read again when a button is clicked, so the delete confirmation
 * and private chat use whatever InitInfo last received.
 */
namespace Galletor.Hunter.View.Social
{
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Framework.Language;
    using Galletor.Hunter.Framework.Dialog;
    using Galletor.Hunter.Model.Friends;
    using Galletor.Hunter.Controller.MainInterface;
    using UnityEngine;
    using UnityEngine.UI;
    using System;

    public class FriendDetail : MonoBehaviour
    {
        public GameObject VIPGO;
        public Text LevelText;
        public Text NameText;
        public Text BattleText;
        public Text LastLoginText;
        public Button DeleteButton;
        public Button PrivateChatButton;

        LitJson.JsonData _friendInfo;

        private void Awake()
        {
            transform.Find("Btn_Delete/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-shanchu");
            transform.Find("Btn_Chat/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-siliao");
        }

        /// <summary>
        /// Can be called more than once on the same row, because BindBtn clears earlier listeners
        /// so a click still fires one handler. Expects viplv, name, lv, fightVal, loginct and uid
        /// in the record.
        /// </summary>
        public void InitInfo(LitJson.JsonData info)
        {
            _friendInfo = info;
            BindBtn();

            // A positive viplv shows the VIP2 badge and hides VIP, while zero or less shows VIP
            // instead.
            if ((int)info["viplv"] > 0)
            {
                VIPGO.transform.Find("VIP").gameObject.SetActive(false);
                VIPGO.transform.Find("VIP2").gameObject.SetActive(true);
            }
            else
            {
                VIPGO.transform.Find("VIP2").gameObject.SetActive(false);
                VIPGO.transform.Find("VIP").gameObject.SetActive(true);
            }

            // The digit sprite is loaded by the raw viplv value, e.g. viplv 3 loads icon/VipNum/3.
            VIPGO.transform.Find("Num/0").GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite("icon/VipNum/" + info["viplv"]);

            NameText.text = info["name"].GetType<string>();
            LevelText.text = string.Format("{0}级",info["lv"]);

            BattleText.text = LanguageSystem.Instance.getReplaceTxt("FriendDetail", "BattleText", info["fightVal"]);

            // loginct is seconds since the Unix epoch. Appending seven zeros turns it into
            // 100-nanosecond ticks, so loginct 86400 gives 864000000000 ticks, one day after the
            // local-time epoch start.
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            long lTime = long.Parse(info["loginct"].ToString() + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            DateTime dtResult = dtStart.Add(toNow);

            LastLoginText.text = LanguageSystem.Instance.getReplaceTxt("FriendDetail", "LastLoginText", dtResult.Year, dtResult.Month, dtResult.Day);
        }

        void BindBtn()
        {
            DeleteButton.onClick.RemoveAllListeners();
            DeleteButton.onClick.AddListener(DelFriend);

            PrivateChatButton.onClick.RemoveAllListeners();
            PrivateChatButton.onClick.AddListener(PrivateChat);
        }

        void DelFriend()
        {
            string content = LanguageSystem.Instance.getReplaceTxt("FriendDetail", "DelFriend", _friendInfo["lv"], _friendInfo["name"].GetType<string>()); 
            // The friend is deleted only if the confirm callback runs. The uid is read as a long
            // here but as a string for private chat.
            DialogSystem.Instance.ShowAffirmDialog(content, LanguageSystem.Instance.getText("FriendDetail", "Tip"), () =>
            {
                Singleton<FriendModel>.Instance.DelFriend((long)_friendInfo["uid"], () =>{ });
            });
        }

        void PrivateChat()
        {
            // Brings the main interface up before asking it to open the chat with this friend's
            // uid and name.
            MainInterfaceController.Instance.Show();
            MainInterfaceController.Instance.PrivateChat(_friendInfo["uid"].GetType<string>(), _friendInfo["name"].GetType<string>());
        }
    }
}
