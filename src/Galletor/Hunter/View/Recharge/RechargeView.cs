/*
 * Recharge scene that reloads the recharge controller whenever a payment delivers goods. It
 * listens for PayGoodsReachEvent at low priority only while enabled, and removes the listener in
 * OnDisable so a hidden view does not react.
 */
using UnityEngine;
using Galletor.Hunter.Framework;
using LitJson;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Util;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Recharge
{
    [RequirePrefab("GUI/Recharge/RechargeView")]
    public class RechargeView : SceneBase
    {
        public Text diamondText1;
        public Text diamondText2;
        public Text diamondNumText;
        public Slider VipSlider;
        public GameObject Grid;
        protected override void OnEnable()
        {
            base.OnEnable();
            EventManager.Instance.RegisterEvent(EventKey.PayGoodsReachEvent, OnPaymentSuccessCallBackEvent,EventManager.Priority.low);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventManager.Instance.RemoveListening(EventKey.PayGoodsReachEvent, OnPaymentSuccessCallBackEvent);
        }

        /// <summary>
        /// The event payload is ignored; every delivery triggers a full RechargeController.Init.
        /// </summary>
        void OnPaymentSuccessCallBackEvent(object[] mess)
        {
            RechargeController.Instance.Init();
        }
    }
}
