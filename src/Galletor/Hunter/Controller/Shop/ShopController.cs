using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Bazaar;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Shop;

namespace Galletor.Hunter.Controller.Shop
{
    /// <summary>
    /// 商店Controller. One screen for every exchange shop: the diamond shop with its tabs, and the
    /// arena, smelting and guild shops, each paid in its own currency.
    /// </summary>
    public class ShopController : BasicSceneController<ShopView>
    {
        /// <summary>
        /// Which shop, and so which currency and which ExcShop goods.
        /// </summary>
        public enum ShopType
        {
            Shop,
            Arena,
            Smelt,
            Contribute,
        }

        /// <summary>
        /// Tabs of the diamond shop.
        /// </summary>
        public enum SubNormalShopType
        {
            Normal,
            MonthCard,
            Growth,
        }

        private static readonly ShopController mInstance = new ShopController();

        public static ShopController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// ExcShopVO.type of each exchange shop's goods.
        /// </summary>
        private static readonly Dictionary<ShopType, int> ExcShopTypes = new Dictionary<ShopType, int>
        {
            { ShopType.Arena, 3 },
            { ShopType.Contribute, 4 },
        };

        /// <summary>
        /// 今日点金次数, kept here so it outlives the gold panel.
        /// </summary>
        public int BuyGoldTime;

        private ShopType _type = ShopType.Shop;
        private SubNormalShopType _subType = SubNormalShopType.Normal;

        /// <summary>
        /// Opens the shop of type, on tab subType when it is the diamond shop.
        /// </summary>
        public void InitShop(ShopType type, SubNormalShopType subType = SubNormalShopType.Normal)
        {
            _type = type;
            _subType = subType;
            Show();
        }

        public override void Show()
        {
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom);
            View.Init(false, false);
            // The tab buttons belong to the diamond shop only.
            View.ButtonPanel.SetActive(_type == ShopType.Shop);

            RongLianView smeltView = View.GetComponentInChildren<RongLianView>(true);
            if (smeltView != null)
            {
                smeltView.gameObject.SetActive(_type == ShopType.Smelt);
            }

            switch (_type)
            {
                case ShopType.Shop:
                    ShowSubShop(_subType);
                    break;
                case ShopType.Smelt:
                    View.ShopPanel.SetActive(false);
                    smeltView.ShowFirstPage();
                    View.OnRefreshOfSeverData();
                    break;
                default:
                    View.ShopPanel.SetActive(true);
                    ShowExchange();
                    break;
            }
            RefershTopInfo();
        }

        /// <summary>
        /// Shows the currency the open shop is paid in: diamonds, credit, smelting value or guild
        /// contribution.
        /// </summary>
        public void RefershTopInfo()
        {
            if (!IsViewAlive)
            {
                return;
            }
            Transform topInfo = View.ShopPanel.transform.Find("TopInfo");
            if (topInfo == null)
            {
                return;
            }
            UserModel user = Singleton<UserModel>.Instance;
            long value;
            switch (_type)
            {
                case ShopType.Arena:
                    value = user.Credit;
                    break;
                case ShopType.Smelt:
                    value = user.Smelting;
                    break;
                case ShopType.Contribute:
                    value = user.contribution;
                    break;
                default:
                    value = user.Diamond;
                    break;
            }
            topInfo.Find("Text").GetComponent<Text>().text = value.ToString();
        }

        /// <summary>
        /// Buys one of item; callback learns whether the server sold it.
        /// </summary>
        public void BuyExcItem(ExcShopVO item, Action<bool> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", item.id);
            form.AddField("num", 1);
            HTTP.JsonAct("?act=ExcShop.buy", form, (ret) =>
            {
                if (ret.IsError)
                {
                    callback(false);
                    return;
                }
                if (ret.data["packageChange"] != null)
                {
                    PackageModel.Instance.ModifyPackage(ret.data["packageChange"].GetType<PackageChangeVO>());
                }
                callback(true);
            }, false);
        }

        /// <summary>
        /// Forgets the open shop, e.g. when the player logs in again.
        /// </summary>
        public void Clear()
        {
            _type = ShopType.Shop;
            _subType = SubNormalShopType.Normal;
            BuyGoldTime = 0;
            Close();
        }

        protected override void OnBind(ShopView view)
        {
            base.OnBind(view);
            view.ShopIconBtn.onClick.AddListener(() => ShowSubShop(SubNormalShopType.Normal));
            view.MonthCardBtn.onClick.AddListener(() => ShowSubShop(SubNormalShopType.MonthCard));
            view.GrowthBtn.onClick.AddListener(() => ShowSubShop(SubNormalShopType.Growth));
            // Chests, gold and the week packs are sold in the bazaar.
            view.TreasureIconBtn.onClick.AddListener(() => BazaarViewController.Instance.Show(BazaarViewController.AllBazaarSubtype.AllGodTreasure));
            view.BuyGoldBtn.onClick.AddListener(() => BazaarViewController.Instance.Show(BazaarViewController.AllBazaarSubtype.BuyGold));
            view.VipWeekBtn.onClick.AddListener(() => BazaarViewController.Instance.Show(BazaarViewController.AllBazaarSubtype.WeekGift));
        }

        /// <summary>
        /// Only the panel of the tab stays active, and it loads its own data.
        /// </summary>
        private void ShowSubShop(SubNormalShopType subType)
        {
            _subType = subType;
            View.ShopPanel.SetActive(true);
            View.SelectTabBtn((int)subType);
            // The goods tab is the shop panel itself.
            SubNormalShopPanel selected = subType == SubNormalShopType.Normal
                ? View.ShopPanel.GetComponent<NormalShopPanel>()
                : (SubNormalShopPanel)View.GetComponentInChildren(panelType(subType), true);
            foreach (SubNormalShopPanel panel in View.GetComponentsInChildren<SubNormalShopPanel>(true))
            {
                panel.gameObject.SetActive(panel == selected);
            }
            selected.Init();
        }

        private static Type panelType(SubNormalShopType subType)
        {
            switch (subType)
            {
                case SubNormalShopType.MonthCard:
                    return typeof(MonthCardPanel);
                case SubNormalShopType.Growth:
                    return typeof(GrowthPanel);
                default:
                    return typeof(NormalShopPanel);
            }
        }

        /// <summary>
        /// The arena and guild shops: their goods of ExcShop.main, each with the stock left.
        /// </summary>
        private void ShowExchange()
        {
            ShopType type = _type;
            HTTP.JsonAct("?act=ExcShop.main", null, (ret) =>
            {
                if (!IsViewAlive || type != _type)
                {
                    return;
                }
                Transform grid = View.ShopPanel.transform.Find("SpecialItemMask/Rect/Grid");
                DisplayUtils.DestoryAllChildren(grid);
                foreach (JsonData goods in Utils.FillGoodsList(ret.data["goodsList"].asList()))
                {
                    ExcShopVO excItem = StaticHttpData.Instance.GetExcShopBySid((int)goods["id"]);
                    if (excItem == null || excItem.type != ExcShopTypes[type])
                    {
                        continue;
                    }
                    GameObject item = DisplayUtils.CreateUiToParent("GUI/Shop/SpecialItem", grid);
                    item.GetComponent<ShopItemDetail>().SetExcItemInfo(excItem, type, (int)goods["remainNum"]);
                }
                View.OnRefreshOfSeverData();
            }, true);
        }
    }
}
