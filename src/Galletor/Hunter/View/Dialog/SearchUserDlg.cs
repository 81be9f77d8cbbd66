/*
 * Searches players by name and lists the matches as clickable entries that lead to a friend
 * request. Init hides the page bar and wires up the buttons. SearchName sends the typed name to
 * the server; in the response callback it stores the result in user, sets currentPage to 1 and
 * rebuilds the grid with ShowGrid. Clicking an entry opens a confirmation dialog, and its confirm
 * action sends the request through FriendModel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Friends;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Social/SearchUserDialog")]
    public class SearchUserDlg : DialogBase
    {
        public Button BackMask;
        public InputField InputNameField;
        public GameObject NameGrid;
        public GameObject PageGO;
        public Text PageText;
        public Button LeftBtn;
        public Button RightBtn;
        public Button SearchBtn;

        private List<UserVO> user;
        private int currentPage;
        private System.Action callback;
        /// <summary>
        /// Existing listeners are removed before each one is added, so calling Init again on the
        /// same dialog does not fire handlers twice.
        /// </summary>
        public void Init(System.Action closeCallBack)
        {
            PageGO.gameObject.SetActive(false);
            callback = closeCallBack;
            SearchBtn.onClick.RemoveAllListeners();
            SearchBtn.onClick.AddListener(SearchName);
            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(ClickLeftBtn);
            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(ClickRightBtn);
            BackMask.onClick.RemoveAllListeners();
            // Clicking the backdrop runs the close callback, if there is one, and then closes the
            // dialog.
            BackMask.onClick.AddListener(() => 
            {
                if (callback != null) callback();
                close();
            });
        }


        private void SearchName()
        {
            // An empty field sends no request and leaves the current list as it is.
            if (string.IsNullOrEmpty(InputNameField.text))
            {
                return;
            }
            var wwwForm = new WWWForm();
            wwwForm.AddField("name", InputNameField.text);
            HTTP.JsonAct("?act=User.searchByName", wwwForm, delegate(GameResponse ret)
            {
                Debug.Log("hahahah " + ret.data.ToJson());
                // user stays null until the first response arrives, and every response replaces
                // the whole list.
                user = ret.data["users"].GetType<UserVO[]>().ToList();
                currentPage = 1;
                ShowGrid();
            }, true, false);
        }

        private void ShowGrid()
        {
            // Each rebuild clears the grid first, so entries never pile up across searches or page
            // clicks.
            DisplayUtils.DestoryAllChildren(NameGrid.transform);
            foreach (var item in user)
            {
                // Copied to a local so that each button's closure keeps its own user.
                var tempInfo = item;
                var tempGo = DisplayUtils.CreateUiToParent("GUI/Social/SearchResultDetail", NameGrid.transform);
                tempGo.GetComponent<Text>().text = string.Format("<color=#57F10B>Lv.{0} {1}</color>  <color=#E30BFD>【{2}】</color>", item.lv, item.name, item.sociatyName);
                tempGo.name = item.uid;
                var tempName = tempGo.name;
                Debug.Log("name" + tempName);
                tempGo.GetComponent<Button>().onClick.AddListener(() => { ClickUser(tempInfo.uid, tempInfo.name); });
            }
        }

        /// <summary>
        /// The page buttons change currentPage and rebuild the grid from the same user list.
        /// </summary>
        private void ClickLeftBtn()
        {
            currentPage--;
            ShowGrid();
        }

        private void ClickRightBtn()
        {
            currentPage++;
            ShowGrid();
        }
        private void ClickUser(string uid, string username)
        {
            DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("social", "apply_confirm", username), Singleton<LanguageSystem>.Instance.getText("social", "search friend"), () =>
            {
                // int.Parse throws FormatException unless uid is an integer string, and in that
                // case no request is sent.
                Singleton<FriendModel>.Instance.AddFriend(int.Parse(uid));
            });
        }
        /// <summary>
        /// Fills the title, the input placeholder and the search button with localized text. These
        /// child paths must exist in the prefab.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            transform.Find("TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("social", "search friend");
            InputNameField.transform.Find("Placeholder").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("social", "search friend tips");
            transform.Find("SearchBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-sousuo");
        }
    }
}
