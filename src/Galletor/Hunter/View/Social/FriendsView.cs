/*
 * Shows the friend list. Init asks FriendModel for the list and passes RefreshFriendList as the
 * callback, which rebuilds one FriendDetail row per record. The search dialog's callback
 * re-fetches the list through the same path.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Friends;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;

namespace Galletor.Hunter.View.Social
{
    public class FriendsView : MonoView
    {
        public GameObject FriendGrid;
        public Text FriendNumText;
        public Button SearchFriendBtn;
        FriendModel _friendModel = Singleton<FriendModel>.Instance;

        public void Init()
        {
            _friendModel.GetFriendList(RefreshFriendList);

            SearchFriendBtn.onClick.RemoveAllListeners();
            SearchFriendBtn.onClick.AddListener(ClickSearchBtn);
        }

        public void RefreshFriendList(List<LitJson.JsonData> friendList)
        {
            // Clears the grid before rebuilding it from the new list.
            DisplayUtils.DestoryAllChildren(FriendGrid.transform);

            // The count text gets one colour below 50 friends and another from 50 up, e.g. 49
            // versus 50.
            string color = friendList.Count < 50 ? "#57F10B" : "#E41401";

            FriendNumText.text = string.Format(LanguageSystem.Instance.getText("FriendsView", "hylb"), color, friendList.Count);

            for (int i = 0; i < friendList.Count; i++)
            {
                var friendDetail = DisplayUtils.CreateUiToParent("GUI/Social/FriendDetail", FriendGrid.transform);
                friendDetail.GetComponent<FriendDetail>().InitInfo(friendList[i]);
            }
        }

        void ClickSearchBtn()
        {
            DialogSystem.Instance.ShowSearchFriendDialog(() =>
            {
                _friendModel.GetFriendList(RefreshFriendList);
            });
        }

        protected override void Awake()
        {
            base.Awake();
            SearchFriendBtn.transform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("social", "search friend");
        }
    }
}
