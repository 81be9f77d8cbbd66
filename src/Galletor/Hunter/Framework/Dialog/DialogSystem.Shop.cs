using System;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Shop;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// Buying in the shops and the chest awards.
    /// </summary>
    public partial class DialogSystem
    {
        /// <summary>
        /// Buys the shop item itemId, defaultValue of it to start with and at most remain.
        /// </summary>
        public void ShowShopBuyItemDialog(int itemId, int defaultValue, Action callback,
            Action<ExcShopVO, ShopController.ShopType, int> refresh, int remain)
        {
            ShopBuyItemDlg dialog = ShowNew<ShopBuyItemDlg>();
            dialog.Init(itemId, defaultValue, callback, refresh, remain);
        }

        /// <summary>
        /// Buys an exchange shop item paid in the currency of icon, at most remain of it.
        /// </summary>
        public void ShowEXCShopBuyItemDialog(ExcShopVO item, int defaultValue, string icon, Action callback,
            Action<int> refresh, int remain)
        {
            ShopBuyItemDlg dialog = ShowNew<ShopBuyItemDlg>();
            dialog.InitExc(item, defaultValue, icon, callback, refresh, remain);
        }

        public void ShowChestAward(PackageInfoVO[] items)
        {
            TreasureAwardDialog dialog = ShowNew<TreasureAwardDialog>();
            dialog.Init(items);
            dialog.ShowItem();
        }
    }
}
