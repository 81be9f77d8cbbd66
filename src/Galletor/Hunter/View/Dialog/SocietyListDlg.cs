/*
 * Shows a paged list of societies fetched from the server, ten per page. Init resets to page 1,
 * wires the arrow buttons and requests the list, and the response callback stores the array in
 * list and calls SetGrid. Each arrow click moves _currentPage by one and calls SetGrid again,
 * which recomputes the page count, toggles the arrows, writes the page label and rebuilds the grid
 * rows from list.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Society;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Society/SocietyListDialog")]
    public class SocietyListDlg : DialogBase
    {
        public GameObject Grid;
        public Button LeftBtn;
        public Button RightBtn;
        public Text PageText;

        private int _currentPage;
        private SocietyVO[] list;
       
        public void Init()
        {
            _currentPage = 1;

            // Listeners are cleared before adding, so calling Init again does not stack handlers
            // and make one click step several pages.
            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(LeftBtnClick);
            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(RightBtnClick);
            HTTP.JsonAct("?act=Sociaty.main", null, (GameResponse ret) =>
            {
                list = ret.data["list"].GetType<SocietyVO[]>();
                SetGrid();
            });

        }

        private void SetGrid()
        {
            if (_currentPage == 1)
            {
                LeftBtn.gameObject.SetActive(false);
            }
            else
            {
                LeftBtn.gameObject.SetActive(true);
            }
            // Ceiling of list.Length / 10: 23 entries give 2 remainder 3, so 3 pages; 20 entries
            // give exactly 2; an empty list gives 0, which hides the right arrow and shows the
            // label as 1/0.
            int countPage = list.Length % 10 == 0 ? list.Length / 10 : list.Length / 10 + 1;
            if (_currentPage >= countPage)
            {
                RightBtn.gameObject.SetActive(false);
            }
            else
            {
                RightBtn.gameObject.SetActive(true);
            }
            PageText.text = string.Format("{0}/{1}", _currentPage,countPage);

            // Old rows are destroyed before new ones are created, so the grid holds only the
            // current page.
            DisplayUtils.DestoryAllChildren(Grid.transform);
            // Page 2 covers indices 10 to 19; the break ends the loop early on a last page that is
            // only partly filled.
            for (int i = (_currentPage - 1) * 10; i < _currentPage * 10; i++)
            {
                if (i >= list.Length)
                {
                    break;
                }
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Society/SocietyDlgDetail", Grid.transform);
                go.transform.Find("Name").GetComponent<Text>().text = string.Format("<color=#57F10B>{0}级</color> <color=#ffc051>{1}</color>", list[i].level, list[i].name);
                go.transform.Find("MemberNum").GetComponent<Text>().text = string.Format("({0}/100)", list[i].memberNum);
                go.transform.Find("BattleAll/Num").GetComponent<ImgStrView>().SetValue(list[i].fightVal, false, ImgStrView.PivotType.Left);
            }
        }

        private void LeftBtnClick()
        {
            _currentPage--;
            SetGrid();
        }

        private void RightBtnClick()
        {
            _currentPage++;
            SetGrid();
        }

        protected override void Awake()
        {
            base.Awake();
            transform.Find("Apply/TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfoView", "SocietyList");
         }  
    }
}
