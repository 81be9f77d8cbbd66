/*
 * Runs the equipment smelting screen. Show reads the player's smelting points and turns the bag's
 * type-2 items into BagItemList, sorted from lowest to highest. It then builds six slot widgets
 * and auto-fills them with matching low-quality pieces. AddItemToList and RemoveFromChooseList
 * edit the pick list, and getChooseList returns the sorted bag minus the current picks. The smelt
 * button checks that all picks share one quality and sends their user item ids to the server; the
 * reply updates the package, adds the earned points, shows the result dialog and refills the
 * slots. BagItemList must be built before ChooseLSix or getChooseList read it.
 */
using System.Collections.Generic;
using System.Linq;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View;
using Galletor.Hunter.View.Smelt;
using UnityEngine;

namespace Galletor.Hunter.Controller.Smelt
{
    /// <summary>
    /// 进阶
    /// </summary>
    public class SmeltController : BasicSceneController<SmeltView>
    {
        public static bool istrue = false;
        /// <summary>
        /// Items currently picked for smelting; cleared on Show, by ChooseLSix, once a smelt
        /// request is built, and again in its reply.
        /// </summary>
        private List<PackageInfoVO> ChooseItemList = new List<PackageInfoVO>();
        /// <summary>
        /// Type-2 bag items sorted ascending by GetLToHList; null until GetBagList first runs.
        /// </summary>
        private List<PackageInfoVO> BagItemList;
        /// <summary>
        /// The single shared instance, created eagerly with the class.
        /// </summary>
        private static readonly SmeltController mInstance = new SmeltController();
        /// <summary>
        /// Local copy of the player's smelting points, seeded from UserModel in Show and raised by
        /// each smelt reply.
        /// </summary>
        private long SmeltPoint;
        /// <summary>
        /// Set when an item of quality above 2 is picked; cleared by Show, by GetBagList for empty
        /// slots, and after each smelt.
        /// </summary>
        private bool hasRareItem;

        #region BaseMehtod

        /// <summary>
        /// 实例
        /// </summary>
        public static SmeltController Instance
        {
            get { return mInstance; }
        }

        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Show()
        {
            base.Show();
            ChooseItemList.Clear();
            hasRareItem = false;

            ChooseItemList.Clear();
            // Only the player bar and the bottom bar are shown on this screen.
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
            // Points are read once here; later changes come from smelt replies, not from
            // UserModel.
            SmeltPoint = Singleton<UserModel>.Instance.Smelting;
            RefreshSmelting();
            RrefreshChips();
            // Must run before ChooseLSix, which reads BagItemList.Count and would throw on a null
            // list.
            GetBagList();

            // Recreates six empty slots, which ChooseLSix then fills.
            SetEquipIcon();
            ChooseLSix();
        }

        #region 界面

        private void SetEquipIcon()
        {
            
            Debug.Log("SetEquipIcon");
            this.View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
            // Old slots are removed first, so repeated Show calls never stack more than six slots.
            RemoveAllChild(this.View.SmeltMartialPanel);
            for (int i = 0; i < 6; i++)
            {
                GameObject detail = CreateUi("GUI/Smelt/SmeltMartialDetail", this.View.SmeltMartialPanel);
                detail.GetComponent<SmeltItemDetail>().SetButton();
            }
        }
        
        /// <summary>
        /// Rebuilds BagItemList from the current bag, then empties every slot that reports no item
        /// and clears the rare flag for it.
        /// </summary>
        public void GetBagList()
        {
            GetLToHList(Singleton<PackageModel>.Instance.BagItems);
            for (int i = 0; i < this.View.SmeltMartialPanel.transform.childCount; i++)
            {
                
                bool HasItem = this.View.SmeltMartialPanel.transform.GetChild(i).GetComponent<SmeltItemDetail>().hasItem();
                if (!HasItem)
                {
                    this.View.SmeltMartialPanel.transform.GetChild(i).GetComponent<SmeltItemDetail>().DestoryItem();
                    hasRareItem = false;
                }
            }
        }
        
        private void RefreshSmelting()
        {
            View.SmeltNumText.text = SmeltPoint.ToString();
        }

        /// <summary>
        /// Auto-fills slots from the start of the sorted bag, checking at most its first six
        /// entries. It keeps only entries whose quality matches the first entry and is 2 or lower,
        /// each going into the slot with the same index. Skipped entries leave gaps: qualities
        /// [1,1,2,1] fill slots 0, 1 and 3, while [3,3] fill none.
        /// </summary>
        private void ChooseLSix()
        {
            // An empty bag plays the error sound and shows a notice; no slot is touched.
            if (BagItemList.Count == 0)
            {
                AudioManager.Instance.PlayError();
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("SmeltController", "bbyk"), null, null);
                return;
            }

            ChooseItemList.Clear();
            int quality = -1;
            for (int i = 0; i < 6; i++)
            {
                if (i >= BagItemList.Count)
                {
                    break;
                }
                // The first entry has the lowest quality, since the list is ascending, so it sets
                // the target.
                if (i == 0)
                {
                    quality = BagItemList[i].ItemVO.quality;
                }
                if (BagItemList[i].ItemVO.quality != quality)
                {
                    continue;
                }
                if (BagItemList[i].ItemVO.quality > 2)
                {
                    continue;
                }

                // Slot index equals bag index, so slot i must exist; SetEquipIcon creates exactly
                // six.
                this.View.SmeltMartialPanel.transform.GetChild(i).GetComponent<SmeltItemDetail>().SetItem(BagItemList[i]);
            }
        }
        #endregion

        /// <summary>
        /// Keeps only bag items whose ItemVO.type is 2 and sorts them by quality, item level,
        /// instance level, then itemId, each key breaking ties in the one before. Two quality-1
        /// items with item levels 10 and 5 come out as 5 then 10. The result replaces BagItemList.
        /// </summary>
        private void GetLToHList(IEnumerable<PackageInfoVO> list)
        {
            var equipList = list.Where(info => info.ItemVO.type == 2).ToList();
            //将装备按照品质、等级、强化等级、物品ID升序排列
            equipList.Sort((vo, itemVo) => vo.ItemVO.quality - itemVo.ItemVO.quality != 0 ? 
                vo.ItemVO.quality - itemVo.ItemVO.quality : 
                vo.ItemVO.level - itemVo.ItemVO.level != 0 ?
                    vo.ItemVO.level - itemVo.ItemVO.level :
                    vo.level - itemVo.level != 0 ?
                        vo.level - itemVo.level :
                        vo.itemId - itemVo.itemId);
            BagItemList = equipList;
        }

		/// <summary>
		/// 添加物品到选择的List
		/// </summary>
		public void AddItemToList(PackageInfoVO ItemToAdd,PackageInfoVO ItemToRemove)
		{
			// Removal runs first, so passing the same item as both arguments leaves it in the list
			// exactly once.
			if (ItemToRemove != null) 
			{
				ChooseItemList.Remove(ItemToRemove);
			}
			// Duplicates are ignored, so an item is never counted twice in a smelt.
			if(ChooseItemList.Contains(ItemToAdd) == false)
			{
				// Removing this item later does not clear the flag; only Show, GetBagList and a
				// finished smelt do.
				if (ItemToAdd.ItemVO.quality > 2)
				{
					hasRareItem = true;
				}
				ChooseItemList.Add(ItemToAdd);
			}
		}

		/// <summary>
		/// 从ChooseList中移除
		/// </summary>
		public void RemoveFromChooseList(PackageInfoVO ItemToRemove)
		{
			if (ChooseItemList.Contains(ItemToRemove)) 
			{
				ChooseItemList.Remove(ItemToRemove);
			}
		}

        /// <summary>
        /// Returns a new list of sorted bag items not currently picked, in BagItemList order, with
        /// membership decided by List.Contains.
        /// </summary>
        public List<PackageInfoVO> getChooseList()
        {
            List<PackageInfoVO> list = new List<PackageInfoVO>();
            foreach (var vo in BagItemList)
            {
                if (ChooseItemList.Contains(vo))
                {
                    continue;
                }
                list.Add(vo);
            }
            return list;
        }

        #region 按钮操作

        /// <summary>
        /// 熔炼按钮
        /// </summary>
        private void SmeltBtn()
        {
            // No picks: error sound and a prompt, and no request is sent.
            if (ChooseItemList.Count == 0)
            {
                AudioManager.Instance.PlayError();
                DialogSystem.Instance.ShowConfirmDialog("请选择装备！", null, null);
                return;
            }
            // Every pick must share the first pick's quality; on a mismatch a prompt appears,
            // nothing is sent and the picks stay as they are.
            int quality = -1;
            for (int i = 0; i < ChooseItemList.Count; i++)
            {
                if (i == 0)
                {
                    quality = ChooseItemList[i].ItemVO.quality;
                }
                if (ChooseItemList[i].ItemVO.quality != quality)
                {
                    DialogSystem.Instance.ShowConfirmDialog("请选择相同品质的装备！", null, null);
                    return;
                }

            }
            // Joins user item ids with underscores: ids 11, 12 and 13 become "11_12_13" once the
            // trailing underscore is cut below.
            string userItemIds = string.Empty;
            for (int i = 0; i < ChooseItemList.Count; i++)
            {
                userItemIds = userItemIds + ChooseItemList[i].userItemId + "_";

                // Each quality-3 pick logs one analytics event, so three such picks log three.
                if (ChooseItemList[i].ItemVO.quality == 3)
                {
                    AnalySDKManager.TrackEvent(AnalySdkKey.SmeltView, AnalySdkValue.SmeltView_PupleEquipSmelt);
                }
            }
            // The count check above guarantees at least one id, so the string always ends in an
            // underscore here.
            userItemIds = userItemIds.Substring(0, userItemIds.Length - 1);
            // Picks are dropped as soon as the request is built, before any reply arrives.
            ChooseItemList.Clear();

            var data = new WWWForm();
            data.AddField("userItemIds", userItemIds);
            HTTP.JsonAct("?act=Equip.smelting", data, (ret) =>
            {
                var packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
                var result = packageChange.addItems;
                // Applying the package change first means the bag rebuilt by GetBagList and the
                // chip counts below already reflect the smelt.
                Singleton<PackageModel>.Instance.ModifyPackage(packageChange);


                int addPoint = ret.data["add_smelting"].GetType<int>();
                SmeltPoint += addPoint;
                RefreshSmelting();
                ShowSmeltingResult(addPoint, result);
                BagItemList.Clear();
                ChooseItemList.Clear();
                GetBagList();
                RrefreshChips();

                // All six slots are emptied, then ChooseLSix auto-fills them from the refreshed
                // bag.
                for (int i = 0; i < 6; i++)
                {
                    this.View.SmeltMartialPanel.transform.GetChild(i).GetComponent<SmeltItemDetail>().DestoryItem();
                    hasRareItem = false;
                }
                ChooseLSix();
            }, true, false);
        }

        /// <summary>
        /// Writes the bag count of five fixed item ids into the five chip labels; called on Show
        /// and after each smelt.
        /// </summary>
        public void RrefreshChips()
        {
            View.Chip_1Text.text = Singleton<PackageModel>.Instance.GetItemNumById(39005, true).ToString();
            View.Chip_2Text.text = Singleton<PackageModel>.Instance.GetItemNumById(39006, true).ToString();
            View.Chip_3Text.text = Singleton<PackageModel>.Instance.GetItemNumById(39007, true).ToString();
            View.Chip_4Text.text = Singleton<PackageModel>.Instance.GetItemNumById(39008, true).ToString();
            View.Chip_5Text.text = Singleton<PackageModel>.Instance.GetItemNumById(39009, true).ToString();
        }

        private void ShowSmeltingResult(int point, PackageInfoVO[] info)
        {
            View.SmeltResult.GetComponent<SmeltResultDialog>().Init(point, info);
        }

        #endregion

        /// <summary>
        /// Each "=" replaces any earlier click handler on that listener, so rebinding never adds a
        /// second call.
        /// </summary>
        protected override void OnBind(SmeltView view)
        {
            base.OnBind(view);
            EventTriggerListener.Get(view.ChangeViewButton.gameObject).onClick = OnChangeBtnClick;
            EventTriggerListener.Get(view.FillButton.gameObject).onClick = OnFillAllBtnClick;
            EventTriggerListener.Get(view.SmeltButton.gameObject).onClick = OnSmeltBtnClick;
            
        }

        /// <summary>
        /// Opens the shop with its Smelt type and Normal sub-type.
        /// </summary>
        public void OnChangeBtnClick(GameObject o)
        {
            Shop.ShopController.Instance.InitShop(Shop.ShopController.ShopType.Smelt, Shop.ShopController.SubNormalShopType.Normal);
        }

        /// <summary>
        /// Reruns the auto-fill, discarding whatever the player had picked.
        /// </summary>
        public void OnFillAllBtnClick(GameObject o)
        {
            ChooseLSix(); 
        }

        public void OnSmeltBtnClick(GameObject o)
        {
            SmeltBtn();
        }
        
      

        
        /// <summary>
        /// Loads a prefab, instantiates it under parent when one is given, and resets its local
        /// scale, position, rotation and sizeDelta. The prefab must carry a RectTransform or the
        /// last step throws.
        /// </summary>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            Object prefab = ResourcesUtil.Load(prefabPath);
            GameObject gObj = Object.Instantiate(prefab) as GameObject;

            if (parent != null)
            {
                gObj.transform.SetParent(parent.transform);
            }
            gObj.transform.localScale = UnityEngine.Vector3.one;
            gObj.transform.localPosition = UnityEngine.Vector3.zero;
            gObj.transform.localEulerAngles = UnityEngine.Vector3.zero;
            gObj.GetComponent<RectTransform>().sizeDelta = UnityEngine.Vector2.zero;
            return gObj;
        }

        public void RemoveAllChild(GameObject parentGameObject)
        {
            // Each child is detached before Destroy because Destroy is deferred to the end of the
            // frame; without SetParent(null), childCount would never drop and the loop would not
            // end.
            while (parentGameObject.transform.childCount > 0)
            {
                Transform t = parentGameObject.transform.GetChild(0);
                t.SetParent(null);
                Object.Destroy(t.gameObject);
            }
        }
    }
}
