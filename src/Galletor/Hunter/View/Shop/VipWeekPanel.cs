/*
 * Shows the weekly recharge offers in a shop sub-panel. Refresh asks the server for weekly
 * recharge info, then rebuilds the grid from its weekRechargeInfo list and from the examine list,
 * and tells the bazaar view that server data changed. Each created entry receives Init as a
 * callback, so an entry can trigger a full refresh. A PayGoodsReachEvent listener, registered in
 * Awake and removed in OnDestroy, refreshes the panel while it is active.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.Bazaar;
using Galletor.Hunter.View.Recharge;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Shop
{
    public class VipWeekPanel : SubNormalShopPanel
    {
        /// <summary>
        /// 缓存组件
        /// </summary>
        private Transform _cachedTf;

        public override void Init()
        {
            Refresh();
        }

        void Refresh()
        {
            // The callback uses _cachedTf, so Awake must have run before the response arrives.
            HTTP.JsonAct("?act=Recharge.getRechargeWeekInfo", null, delegate (GameResponse ret)
            {
                _cachedTf.Find("TopTips/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "weekgiftrefresh");
                _cachedTf.Find("SpecialItemMask").gameObject.SetActive(true);
                Transform parent = _cachedTf.Find("SpecialItemMask/Rect/Grid");
                var goodsList = ret.data["weekRechargeInfo"].asList();
                CreateExcItem(parent, goodsList);
                BazaarViewController.Instance.View.OnRefreshOfSeverData();
            }, true, false);
        }
        private void CreateExcItem(Transform parent, List<JsonData> goodsList)
        {
            // Clears earlier entries so a refresh replaces the grid instead of adding to it.
            DisplayUtils.DestoryAllChildren(parent);
            for (int i = 0; i < goodsList.Count; i++)
            {
                RechargeVO vo = StaticHttpData.Instance.GetBuyRechargeByID((int)goodsList[i]["id"]);

                // Only server entries whose recharge type is 4 are shown, with the server-reported
                // num.
                if (vo.type == 4)
                {
                    int num = (int)goodsList[i]["num"];
                    GameObject gameObject = DisplayUtils.CreateUiToParent("GUI/Recharge/RechargWeekDetail", parent);                   
                    gameObject.GetComponent<RechargeDetail>().InitWeek(vo, num, Init);
                }
            }
            // Examine-list entries are always appended after the server entries, each with num 0.
            List<RechargeVO> list = StaticHttpData.Instance.GetExamineList();
            for (int i = 0; i < list.Count; i++)
            {
                GameObject gameObject = DisplayUtils.CreateUiToParent("GUI/Recharge/RechargWeekDetail", parent);                                
                gameObject.GetComponent<RechargeDetail>().InitWeek(list[i], 0, Init);
            }
        }    

        void Awake()
        {
            _cachedTf = transform;
            EventManager.Instance.RegisterEvent(EventKey.PayGoodsReachEvent, SDKPaySuccess, EventManager.Priority.low);          
        }

        void OnDestroy()
        {
            EventManager.Instance.RemoveListening(EventKey.PayGoodsReachEvent, SDKPaySuccess);           
        }

        void SDKPaySuccess(object[] mess)
        {
            // Events that arrive while the panel is hidden in the hierarchy are ignored and do not
            // cause a later refresh.
            if (transform.gameObject.activeInHierarchy)
            {
                Refresh();
            }
        }
    }
}
