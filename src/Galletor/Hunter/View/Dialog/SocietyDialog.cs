/*
 * Shows a society's join applications ten per page, with agree and reject on each row, plus a
 * recruit button and an apply-open toggle. Init takes the applicant array and three callbacks,
 * resets to page 1 and calls SetPage. SetPage clears Grid and instantiates one ApplyDetail row for
 * each applicant on the current page, passing this dialog to every row. A row's choice comes back
 * through ChildClickBtn, which forwards it to the agree or reject callback and drops that
 * applicant from Userlist. ClickApplyOpen posts the open flag and stores it in SocietyController
 * once the request succeeds.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.View.Society;

namespace Galletor.Hunter.View.Dialog{
    [RequirePrefab("GUI/Society/ApplyListView")]
    public partial class SocietyDialog:DialogBase
    {
        public GameObject Grid;
        public Button RecruitBtn;
        public Button ApplyOpenBtn;
        public Image ApplyOpenBtnImg;

        public MyText ApplyOpen;
        public MyText ApplyClose;

        public GameObject Btn_Left;
        public GameObject Btn_Right;

        public Text ApplyPageText;

        private Action _recruit;
        private Action<long,string> _agree;
        private Action<long> _reject;
        /// <summary>
        /// Working copy of the applicants; ChildClickBtn removes entries from it, so the page count
        /// shrinks as applications are handled.
        /// </summary>
        private List<UserVO> Userlist;
        private bool _isApplyOpen;
        
        private int currentPage;

        public SocietyDialog()
        {
        }

        public void Init(UserVO[] list,bool isApplyOpen ,Action recruit, Action<long,string> agree, Action<long> reject)
        {
            Userlist = list.ToList();
            _recruit = recruit;
            _agree = agree;
            _reject = reject;
            _isApplyOpen = isApplyOpen;
            currentPage = 1;
            // Handlers are removed before being added so that calling Init again on the same
            // dialog does not fire them twice.
            RecruitBtn.onClick.RemoveAllListeners();
            RecruitBtn.onClick.AddListener(RecruitMember);
            SetPage();
            SetApplyBtn(false);
            ApplyOpenBtn.onClick.RemoveAllListeners();
            // Only the local flag is flipped here; SetApplyBtn gets true from this toggle and
            // false from Init.
            ApplyOpenBtn.onClick.AddListener(() => { _isApplyOpen = !_isApplyOpen; SetApplyBtn(true); });
        }
        void SetPage()
        {
            if (currentPage == 1)
            {
                Btn_Left.gameObject.SetActive(false);
            }
            else
            {
                Btn_Left.gameObject.SetActive(true);
            }
            // Ceiling of Count/10: 23 applicants give 2+1 = 3 pages, 20 give 2, and none give 0.
            int maxPage = Userlist.Count % 10 == 0 ? Userlist.Count / 10 : (Userlist.Count / 10 + 1);
            if (currentPage >= maxPage)
            {
                Btn_Right.gameObject.SetActive(false);
            }
            else
            {
                Btn_Right.gameObject.SetActive(true);
            }

            // With no applicants the label reads "0/0", not "1/0", and the right arrow is hidden
            // because 1 >= 0.
            ApplyPageText.text = string.Format("{0}/{1}",(maxPage == 0 ? "0" : currentPage.ToString()), maxPage );

            RemoveAllChild(Grid);
            // Page n covers indices (n-1)*10 to (n-1)*10+9, so page 2 shows 10..19; the break
            // stops early on a short last page.
            for (int i = (currentPage - 1) * 10; i < (currentPage - 1) * 10 + 10; i++)
            {
                if (i >= Userlist.Count)
                {
                    break;
                }
                GameObject applyDetail = CreateUi("GUI/Society/ApplyDetail", Grid);
                applyDetail.GetComponent<ApplyDetail>().Init(Userlist[i],this);
            }
        }

        void RecruitMember()
        {
            _recruit();
            close();
        }

        public void ChildClickBtn(long UID,GameObject GO,bool isAgree)
        {
            // Matches by parsing each stored uid string to long, so the row's UID must equal the
            // numeric value of a listed uid.
            UserVO user = Userlist.Find((vo) =>
            {
                if (long.Parse(vo.uid) == UID)
                {
                    return true;
                }
                return false;
            });

            if (isAgree)
            {
                _agree(UID,user.name);
            }
            else
            {
                _reject(UID);
            }
            // Removal comes after the callback so user.name is still available to the agree
            // callback; only the clicked row is destroyed, and the page is not redrawn.
            Userlist.Remove(user);
            Destroy(GO);
        }

        void ClickApplyOpen(int apply)
        {

            WWWForm wf = new WWWForm();
            wf.AddField("needApply",apply);

            HTTP.JsonAct("?act=Sociaty.updateNeedApply",wf,(ret)=>
            {
                SocietyController.Instance.SetApplyOpen(apply);
            });

        }
        
        
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            UnityEngine.Object prefab = ResourcesUtil.Load(prefabPath);
            GameObject ui = GameObject.Instantiate(prefab) as GameObject;

            if (parent != null)
            {
                ui.transform.SetParent(parent.transform);
            }
            // Resets the local transform so the new row takes its place and size from the parent;
            // a zero sizeDelta makes its rect equal the area between its anchors.
            ui.transform.localScale = Vector3.one;
            ui.transform.localPosition = Vector3.zero;
            ui.transform.localEulerAngles = Vector3.zero;
            ui.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return ui;
        }
        public void RemoveAllChild(GameObject parentGameObject)
        {
            // Destroy takes effect only at the end of the frame, so each child is detached first;
            // otherwise childCount would not drop and this loop would never end.
            while (parentGameObject.transform.childCount > 0)
            {
                Transform child = parentGameObject.transform.GetChild(0);//数组0，可以避免连长清空后数组排序改变
                child.SetParent(null);
                GameObject.Destroy(child.gameObject);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // base.Awake runs first; these paths must match this dialog's hierarchy.
            transform.Find("Apply/TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyApply", "title");
            transform.Find("Apply/btns/ApplyOpen/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyApply", "tips");
            transform.Find("Apply/btns/recruit_Btn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi_zhaomuchengyuan");
            transform.Find("Apply/btns/ApplyOpen/Btn_ApplyOpen/Kai").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "kai");
            transform.Find("Apply/btns/ApplyOpen/Btn_ApplyOpen/Guan").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "guan");
        }
    }
}
