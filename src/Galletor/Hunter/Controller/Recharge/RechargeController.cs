using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Vip;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Recharge;

namespace Galletor.Hunter.Controller.Recharge
{
    /// <summary>
    /// 充值Controller: the diamond packs for sale and the way to the next VIP level.
    /// </summary>
    public class RechargeController : BasicSceneController<RechargeView>
    {
        /// <summary>
        /// RechargeVO.type of the plain diamond packs.
        /// </summary>
        private const int DiamondPackType = 1;

        private static readonly RechargeController mInstance = new RechargeController();

        public static RechargeController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Opens the top-up screen on fresh data: the packs bought before lose their first-buy
        /// bonus text.
        /// </summary>
        public void Init()
        {
            HTTP.JsonAct("?act=Recharge.rechargeInfo", null, (ret) =>
            {
                int[] buyIds = ret.data["buyIds"] != null ? ret.data["buyIds"].GetType<int[]>() : new int[0];
                Show();
                HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom);
                SetPacks(new List<int>(buyIds));
                SetVipProgress();
                View.OnRefreshOfSeverData();
            });
        }

        private void SetPacks(List<int> buyIds)
        {
            Transform grid = View.Grid.transform;
            DisplayUtils.DestoryAllChildren(grid);
            foreach (RechargeVO vo in StaticHttpData.Instance.GetAllRechargeList())
            {
                if (vo.type != DiamondPackType)
                {
                    continue;
                }
                GameObject item = DisplayUtils.CreateUiToParent("GUI/Recharge/RechargeDetail", grid);
                item.GetComponent<RechargeDetail>().Init(vo, buyIds.Contains(vo.id));
            }
        }

        /// <summary>
        /// How much more to recharge for the next VIP level, and the slider toward it; at the top
        /// level the slider is full.
        /// </summary>
        private void SetVipProgress()
        {
            UserModel user = Singleton<UserModel>.Instance;
            VIPVo next = StaticHttpData.Instance.GetVipByVipLevel(user.Viplv + 1);
            if (next == null)
            {
                View.VipSlider.value = 1;
                View.diamondText1.text = LanguageSystem.Instance.getText("recharge", "max vip");
                View.diamondNumText.text = string.Empty;
                View.diamondText2.text = string.Empty;
                return;
            }
            // The vip table's recharge is in diamonds, as the VIP dialog counts it.
            int left = next.recharge - user.VipPoint;
            View.VipSlider.value = next.recharge > 0 ? Mathf.Clamp01((float)user.VipPoint / next.recharge) : 1;
            View.diamondText1.text = LanguageSystem.Instance.getText("recharge", "again");
            View.diamondNumText.text = (left > 0 ? left : 0).ToString();
            View.diamondText2.text = LanguageSystem.Instance.getReplaceTxt("recharge", "become vip", next.vip);
        }
    }
}
