/*
 * Shows a dialog that lists gems from the package model so one can be picked. It uses an empty
 * layout, or, when Init gets a current gem, a layout that also shows that gem. Init gathers the
 * gem list, builds the chosen layout and keeps the caller's callback. The layout setup hooks the
 * scroll view to DoDealPosition, which creates rows lazily and keeps only a window of about ten
 * rows visible. A click on any row goes through ChooseGem, which forwards the picked item and
 * closes the dialog.
 */
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.View.Forge
{
    [RequirePrefab("GUI/Forge/GemListView")]
    public class GemListView : DialogBase
    {
        public Button closeBtn;

        /// <summary>
        /// 顶部名字
        /// </summary>
        public Text TopName;

        /// <summary>
        /// 已选宝石界面
        /// </summary>
        public GameObject hasChoose;

        /// <summary>
        /// 未选宝石界面
        /// </summary>
        public GameObject emptyChoose;

        /// <summary>
        /// 已选宝石Grid
        /// </summary>
        public GameObject hasChooseGrid;

        /// <summary>
        /// 未选宝石Grid
        /// </summary>
        public GameObject emptyChooseGrid;

        /// <summary>
        /// 当前宝石对象
        /// </summary>
        public GameObject currentGem;

        /// <summary>
        /// 滑动控件
        /// </summary>
        private ScrollRect SRect;

        /// <summary>
        /// Grid of the active layout; DoDealPosition reads its offset for scrolling and adds new
        /// rows under it.
        /// </summary>
        private GameObject _currentGrid;
        private ItemVO _currentGemInfo;

        /// <summary>
        /// 给定的宝石List
        /// </summary>
        private List<PackageInfoVO> GemList;

        /// <summary>
        /// 所有宝石List
        /// </summary>
        private List<GameObject> PackageGameObjects = new List<GameObject>();

        private System.Action<PackageInfoVO> _callback;

        private bool _compose;

        /// <summary>
        /// First row of the visible window; -1 means no window has been shown yet.
        /// </summary>
        private int _showIndex = 0;

        public void Init(ItemVO current, bool hasSkillGem, System.Action<PackageInfoVO> callback, bool compose = false)
        {
            _currentGemInfo = current;

            // Results for second argument 1 and 2 are joined into one list, which fixes the row
            // order used by DoDealPosition.
            GemList = PackageModel.Instance.GetItemsByType(ItemType.Gem, 1);
            List<PackageInfoVO> tempList = PackageModel.Instance.GetItemsByType(ItemType.Gem, 2);
            GemList.AddRange(tempList);
            foreach (PackageInfoVO item in GemList)
            {
                Debug.Log("itemid=" + item.itemId);
            }
            _compose = compose;

            if (current == null)
            {
                SetEmptyChoose();
            }
            else
            {
                SetHasChoose();
            }
            // Rows get ChooseGem, which reads _callback only when clicked, so storing the callback
            // after the layout is built still reaches it.
            _callback = callback;

            closeBtn.onClick.AddListener(close);
        }

        private void SetEmptyChoose()
        {
            emptyChoose.SetActive(true);
            DisplayUtils.DestoryAllChildren(emptyChooseGrid.transform);

            // -1 can never equal a computed start index, so the DoDealPosition call below always
            // builds the first window.
            _showIndex = -1;

            _currentGrid = emptyChooseGrid;
            SRect = emptyChooseGrid.transform.parent.GetComponent<ScrollRect>();
            // Listeners are cleared before adding, so setting up a layout again leaves a single
            // scroll handler.
            SRect.onValueChanged.RemoveAllListeners();
            SRect.onValueChanged.AddListener(DoDealPosition);

            DoDealPosition(Vector2.zero);

           
        }

        private void SetHasChoose()
        {
            hasChoose.SetActive(true);
            // The current gem row gets a new PackageInfoVO holding only the itemId, and it always
            // shows in choose mode.
            PackageInfoVO temp = new PackageInfoVO();
            temp.itemId = _currentGemInfo.itemId;
            currentGem.GetComponent<GemListDetail>().Init(temp, ChooseGem);

            DisplayUtils.DestoryAllChildren(hasChooseGrid.transform);
            
            _showIndex = -1;
            
            _currentGrid = hasChooseGrid;
            SRect = hasChooseGrid.transform.parent.GetComponent<ScrollRect>();
            SRect.onValueChanged.RemoveAllListeners();
            SRect.onValueChanged.AddListener(DoDealPosition);

            DoDealPosition(Vector2.zero);
        }


        private void DoDealPosition(Vector2 pos)
        {
            // Maps the grid's scroll offset to a start row. For example, cell height 100 plus
            // spacing 10 gives H 110; y 770 gives ceil(7) = 7, minus 4 gives 3, so rows 3 to 12
            // are shown, capped at GemList.Count. Near the top the start is clamped to 0.
            float currentY = _currentGrid.transform.localPosition.y;
            int H = (int)_currentGrid.GetComponent<GridLayoutGroup>().cellSize.y + (int)_currentGrid.GetComponent<GridLayoutGroup>().spacing.y;
            int index = (int)Math.Ceiling(currentY / H);
            index = index - 4 > 0 ? index - 4 : 0;
            // Returns early when the window has not moved, so small scrolls cause no work.
            if (index == _showIndex)
            {
                return;
            }
            _showIndex = index;
            int MaxIndex = GemList.Count;

            MaxIndex = index + 10 < MaxIndex ? index + 10 : MaxIndex;


            for (int i = index; i < MaxIndex; i++)
            {
                // Rows are created only when first reached and then reused; a row is shown by
                // turning on its first child.
                if (PackageGameObjects.Count <= i)
                {
                    GameObject temp = DisplayUtils.CreateUiToParent("GUI/Forge/GemDetail", _currentGrid.transform);
                    temp.transform.GetChild(0).GetComponent<GemListDetail>().Init(GemList[i], ChooseGem, _compose);
                    PackageGameObjects.Add(temp);
                }
                else
                {
                    if (PackageGameObjects[i] != null)
                    {
                        PackageGameObjects[i].transform.GetChild(0).gameObject.SetActive(true);
                    }

                }
            }
            // Rows before and after the window are hidden by turning off only their first child,
            // so the outer objects stay in the grid and keep their cells.
            for (int i = 0; i < index; i++)
            {
                if (PackageGameObjects.Count > i)
                {
                    if (PackageGameObjects[i] != null)
                    {
                        PackageGameObjects[i].transform.GetChild(0).gameObject.SetActive(false);
                    }
                }
            }
            for (int i = index + 10; i < GemList.Count; i++)
            {
                if (PackageGameObjects.Count > i)
                {
                    if (PackageGameObjects[i] != null)
                    {
                        PackageGameObjects[i].transform.GetChild(0).gameObject.SetActive(false);
                    }
                }
            }
        }

        private void ChooseGem(PackageInfoVO choose)
        {
            if (_callback != null)
            {
                _callback(choose);
            }

            close();
        }

        protected override void Awake()
        {
            base.Awake();
            transform.Find("WeaponTips/TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("mosaic", "gemListTitle");
            transform.Find("WeaponTips/btns/Close_Btn/Image").GetComponent<Text>().text = LanguageSystem.Instance.getText("button", "close");
            // The current gem row uses the same text for both its Compose and ChooseIcon markers.
            currentGem.transform.Find("chooseBtn/Compose").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_xiexia");
            currentGem.transform.Find("chooseBtn/ChooseIcon").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_xiexia");
        }
    }
}
