using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Mail;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Mail;

namespace Galletor.Hunter.Controller.Mail
{
    /// <summary>
    /// 邮件Controller: the mailbox dialog, one MailDetail row a mail, and the claims.
    /// </summary>
    public class MailController : DialogBaseController<MailView>
    {
        private static readonly MailController mInstance = new MailController();

        public static MailController Instance
        {
            get { return mInstance; }
        }

        private readonly List<MailVo> _mails = new List<MailVo>();

        /// <summary>
        /// Opens the mailbox. With refresh the list is fetched again and the dialog shows once it
        /// has arrived; without, the last list is shown as it is.
        /// </summary>
        public void Show(bool refresh)
        {
            if (!refresh)
            {
                Show();
                UpdateView();
                return;
            }
            HTTP.JsonAct("?act=Mail.getMailList", null, (ret) =>
            {
                _mails.Clear();
                if (ret.data != null && ret.data["list"] != null)
                {
                    _mails.AddRange(ret.data["list"].GetType<MailVo[]>());
                }
                Show();
                UpdateView();
                View.OnRefreshOfSeverData();
            });
        }

        /// <summary>
        /// 领取邮件: the mail leaves the box once the server has handed its rewards over.
        /// </summary>
        public void GetMail(MailVo mail)
        {
            WWWForm form = new WWWForm();
            form.AddField("mailId", mail.id.ToString());
            HTTP.JsonAct("?act=Mail.getAward", form, (ret) =>
            {
                TakeAward(ret);
                _mails.Remove(mail);
                if (!IsViewAlive)
                {
                    return;
                }
                foreach (MailDetail row in View.GridPanel.GetComponentsInChildren<MailDetail>())
                {
                    if (row.MailInfo == mail)
                    {
                        View.DestroyTarget(row.gameObject);
                    }
                }
                SetMailNum();
            });
        }

        protected override void OnBind(MailView view)
        {
            base.OnBind(view);
            view.OnGetBtn.onClick.AddListener(GetAllMail);
        }

        /// <summary>
        /// 一键领取: claims every mail at once and empties the box.
        /// </summary>
        private void GetAllMail()
        {
            if (_mails.Count == 0)
            {
                return;
            }
            HTTP.JsonAct("?act=Mail.getAllAward", null, (ret) =>
            {
                TakeAward(ret);
                _mails.Clear();
                UpdateView();
            });
        }

        private void TakeAward(GameResponse ret)
        {
            if (ret.data == null)
            {
                return;
            }
            if (ret.data["award"] != null)
            {
                TopMsgController.Instance.ShowSlide(ret.data["award"]);
            }
            if (ret.data["packageChange"] != null)
            {
                PackageModel.Instance.ModifyPackage(ret.data["packageChange"].GetType<PackageChangeVO>());
            }
        }

        /// <summary>
        /// Rebuilds the rows from the kept list, newest first as the server sends them.
        /// </summary>
        private void UpdateView()
        {
            Transform grid = View.GridPanel.transform;
            DisplayUtils.DestoryAllChildren(grid);
            foreach (MailVo mail in _mails)
            {
                GameObject row = DisplayUtils.CreateUiToParent("GUI/Mail/MailDetail", grid);
                row.GetComponent<MailDetail>().SetMail(mail);
            }
            SetMailNum();
        }

        private void SetMailNum()
        {
            View.MailNum.text = _mails.Count.ToString();
            View.OnGetBtn.interactable = _mails.Count > 0;
        }
    }
}
