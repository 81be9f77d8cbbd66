/*
 * Loads the exchange shop listing from the server and fills the panel's grid with one item view
 * per goods entry whose shop entry has type 1. Init throttles the request: if the last load was
 * less than 60 server-time units ago, it skips the call and only notifies the shop view. Awake
 * must run first, because the response callback reads the cached transform.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Shop
{
	public class NormalShopPanel : SubNormalShopPanel
	{
	    private Transform _cachedTf;
		/// <summary>
		/// Server time of the last successful load. A value of 0 means nothing has been loaded yet,
		/// so the first Init always sends the request.
		/// </summary>
		private int _dataTime;
		public override void Init()
		{
		    if (_dataTime != 0 && TimeManager.NowServer - _dataTime < 60)
		    {
                ShopController.Instance.View.OnRefreshOfSeverData();
                return;
		    }

			HTTP.JsonAct("?act=ExcShop.main", null, delegate(GameResponse ret)
			{
                _dataTime = TimeManager.NowServer;

                _cachedTf.Find("TopTips/Text").GetComponent<Text>().text = StaticHttpData.Instance.GetRandomNoticeByType(1);

			    _cachedTf.Find("Buttom").gameObject.SetActive(false);
                _cachedTf.Find("TopInfo").gameObject.SetActive(false);
                _cachedTf.Find("SpecialItemMask").gameObject.SetActive(true);

                List<JsonData> goodsList = Utils.FillGoodsList(ret.data["goodsList"].asList());
                Transform parent = _cachedTf.Find("SpecialItemMask/Rect/Grid");
                CreateExcItem(parent, goodsList);

                ShopController.Instance.View.OnRefreshOfSeverData();
            }, true);
		}

		private void CreateExcItem(Transform parent, List<JsonData> goodsList)
		{
			// The grid is emptied first so that repeated loads do not stack duplicate item views.
			DisplayUtils.DestoryAllChildren(parent);
			int type = 1;
            
			for (int i = 0; i < goodsList.Count; i++)
			{
				ExcShopVO excItem = StaticHttpData.Instance.GetExcShopBySid((int)goodsList[i]["id"]);
				// Only shop entries of type 1 get a view; other goods in the server list are
				// skipped.
				if (excItem.type != type)
				{
					continue;
				}

			    int remainNum = (int) goodsList[i]["remainNum"];
				GameObject item = DisplayUtils.CreateUiToParent("GUI/Shop/SpecialItem", parent);
				item.GetComponent<ShopItemDetail>().SetExcItemInfo(excItem, ShopController.ShopType.Shop, remainNum);
			}
		}

	    private void Awake()
	    {
	        _cachedTf = transform;
            _cachedTf.Find("Buttom/RefreshBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "refresh");
        }
	}
}
