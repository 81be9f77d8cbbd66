using System;
using UnityEngine;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// Guild, friend and world map dialogs.
    /// </summary>
    public partial class DialogSystem
    {
        /// <summary>
        /// The guild's join requests; recruit, agree and reject answer the dialog's buttons.
        /// </summary>
        public void ShowSocietyApplyList(UserVO[] list, bool isApplyOpen, Action recruit, Action<long, string> agree, Action<long> reject)
        {
            SocietyDialog dialog = ShowNew<SocietyDialog>();
            dialog.Init(list, isApplyOpen, recruit, agree, reject);
        }

        public void ShowSocietyListDlg()
        {
            SocietyListDlg dialog = ShowNew<SocietyListDlg>();
            dialog.Init();
        }

        public void SocietyLvUpDialog(SocietyVO societyInfo)
        {
            SocietyLvUpDlg dialog = ShowNew<SocietyLvUpDlg>();
            dialog.Init(societyInfo);
        }

        /// <summary>
        /// The member menu at pos; canUse and showBtns go in button order, callback gets the
        /// button pressed.
        /// </summary>
        public void ShowSocietyMemberBtnList(Vector3 pos, bool[] canUse, Action<MemberBtnListDialog.ButtonName> callback, bool[] showBtns)
        {
            MemberBtnListDialog dialog = ShowNew<MemberBtnListDialog>();
            dialog.Init(pos, canUse, callback, showBtns);
        }

        public void ShowWorldMapFightDialogDlg(SenceVO senceVO)
        {
            WorldMapFightDialog dialog = ShowNew<WorldMapFightDialog>();
            dialog.Init(senceVO);
        }

        /// <summary>
        /// closeCallBack runs when the search is dismissed.
        /// </summary>
        public void ShowSearchFriendDialog(Action closeCallBack)
        {
            SearchUserDlg dialog = ShowNew<SearchUserDlg>();
            dialog.Init(closeCallBack);
        }
    }
}
