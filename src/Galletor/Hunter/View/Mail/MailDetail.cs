/*
 * Shows one mail as a list row. SetMail stores the mail, picks an icon from its type, shows the
 * title, up to the first 20 characters of the content and a date built from ct, and rebinds the
 * button. Clicking the button opens the detail dialog for the stored mail.
 */
using UnityEngine.UI;
using Galletor.Hunter.Model.Mail;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Mail;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using System;

namespace Galletor.Hunter.View.Mail
{
    public class MailDetail : MonoBehaviour
    {
        /// <summary>
        /// 图标
        /// </summary>
        public Image IconImage;

        /// <summary>
        /// 邮件标题
        /// </summary>
        public Text MailName;

        /// <summary>
        /// 邮件简介
        /// </summary>
        public Text MailIntro;

        /// <summary>
        /// 邮件日期
        /// </summary>
        public Text MailDate;

        /// <summary>
        /// 领取邮件
        /// </summary>
        public Button GetBtn;


        /// <summary>
        /// 单个邮件信息
        /// </summary>
        public MailVo MailInfo;

        private void Awake()
        {
            // The button caption is localized once, when the row is created.
            transform.Find("GetBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-chakan");
        }

        /// <summary>
        /// 设置邮件信息
        /// </summary>
        public void SetMail(MailVo info)
        {
            MailInfo = info;
            // A type other than these three leaves overrideSprite unchanged, so a reused row keeps
            // its previous icon.
            switch (info.type)
            {
                case (int)EMailType.System:
                    IconImage.overrideSprite = ResourcesUtil.Load("icon/Mail/SystemIcon", typeof(Sprite)) as Sprite;
                    break;
                case (int)EMailType.PVP:
                    IconImage.overrideSprite = ResourcesUtil.Load("icon/Mail/PVPIcon", typeof(Sprite)) as Sprite;
                    break;
                case (int)EMailType.Activity:
                    IconImage.overrideSprite = ResourcesUtil.Load("icon/Mail/ActivityIcon", typeof(Sprite)) as Sprite;
                    break;
            }
            MailName.text = info.title;
            if (info.content != null)
                MailIntro.text = info.content.Substring(0, info.content.Length > 20 ? 20 : info.content.Length);
            else
                MailIntro.text = string.Empty;
            // ct is taken as seconds after 1970-01-01 converted to local time; ct = 86400 gives
            // the next day. The "d" format prints the short date of the current culture.
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            DateTime eventTime = startTime.AddSeconds(info.ct);
            MailDate.text = eventTime.ToString("d");

            // Assigning a new event replaces any earlier listeners, so calling SetMail again on
            // the same row does not stack click handlers.
            Button.ButtonClickedEvent onClick = new Button.ButtonClickedEvent();
            onClick.AddListener(() =>
            {
                GetMailBtn();
            });
            GetBtn.onClick = onClick;
        }

        void GetMailBtn()
        {
            DialogSystem.Instance.ShowMailDetailDialog(MailInfo);
        }
    }
}
