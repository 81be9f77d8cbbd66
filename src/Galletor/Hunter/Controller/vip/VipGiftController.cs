/*
 * Shows the VIP gift list as one shared controller over a VipRebateView. Init asks the server for
 * the levels already claimed. Only when the answer arrives does it open the screen, set the HUD,
 * fill the title and rule texts, build the rows through SetGifts and let the view refresh. Each
 * row gets Init as its callback, so a claim runs the server request and the whole build again.
 */
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.vip;

namespace Galletor.Hunter.Controller.vip
{
    /// <summary>
    /// VIP礼包Controller: one gift row per VIP level, claimable once the player has reached it.
    /// </summary>
    public class VipGiftController : BasicSceneController<VipRebateView>
    {
        // Status of a row, as VipGiftBagRebateDetail reads it.
        private const int StatusRecharge = 0;
        private const int StatusClaimable = 1;
        private const int StatusClaimed = 2;

        private static readonly VipGiftController mInstance = new VipGiftController();

        public static VipGiftController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Opens the panel on the levels claimed so far; a claim rebuilds it.
        /// </summary>
        public void Init()
        {
            HTTP.JsonAct("?act=Vip.getVipGiftInfo", null, (ret) =>
            {
                // A reply without a received entry counts as nothing claimed, so every level the
                // player has reached shows as claimable.
                int[] received = ret.data["received"] != null ? ret.data["received"].GetType<int[]>() : new int[0];
                // Show runs inside the callback, so the screen opens only after the reply arrives,
                // and it runs again on every refresh after a claim.
                Show();
                HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns);
                View.TitleText.text = LanguageSystem.Instance.getText("activity", "vip title");
                View.RuleText.text = LanguageSystem.Instance.getText("activity", "vip rule");
                SetGifts(new List<int>(received));
                View.OnRefreshOfSeverData();
            });
        }

        private void SetGifts(List<int> received)
        {
            Transform grid = View.Grid.transform;
            // Destroys the previous rows first, so a rebuild after a claim does not add a second
            // set.
            DisplayUtils.DestoryAllChildren(grid);
            int userVip = Singleton<UserModel>.Instance.Viplv;
            int maxVip = StaticHttpData.Instance.VipMaxLv();
            // Levels run from 1 to the maximum, and a claimed level wins over the player's level.
            // For example, with VIP 3, a maximum of 5 and level 1 claimed, level 1 is claimed, 2
            // and 3 are claimable, and 4 and 5 need a recharge.
            for (int vip = 1; vip <= maxVip; vip++)
            {
                int status;
                if (received.Contains(vip))
                {
                    status = StatusClaimed;
                }
                else if (vip <= userVip)
                {
                    status = StatusClaimable;
                }
                else
                {
                    status = StatusRecharge;
                }
                GameObject item = DisplayUtils.CreateUiToParent("GUI/VipGift/VipGiftBagRebateDetail", grid);
                // Every row receives the same claimed count and the same Init callback.
                item.GetComponent<VipGiftBagRebateDetail>().Init(vip, status, received.Count, Init);
            }
        }
    }
}
