/*
 * Sets the localized captions of the bazaar's top activity buttons when the view wakes. Each
 * caption is a Text component found by a fixed child path under
 * ActivityPanel/TopBtn/BtnMask/BtnRect/Grid and filled from LanguageSystem by a section and key
 * pair. The public Button and panel fields are not read here.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Bazaar
{
    [RequirePrefab("GUI/Bazaar/BazaarView")]
    public class BazaarView : SceneBase
    {
        public Button WeekGiftBtn;
        public Button AllGodTreasureBtn;
        public Button ExchangeGiftBtn;
        public Button MonthCardBtn;
        public Button BuyGoldBtn;
        public Button HeavenTreasureBtn;
        public GameObject BottomShopPanel;
        public GameObject BottomPanel;

        /// <summary>
        /// Renaming or moving any of the six Grid children breaks the matching Find path, and
        /// GetComponent is then called on a null result.
        /// </summary>
        protected override void Awake()
        {
            // The child names do not all match the keys: VipWeekIcon takes "shop icon6", and
            // HeavenTreasureBtn and ExchangeBtn read from the "activity" section instead of
            // "shop".
            CachedTransform.Find("ActivityPanel/TopBtn/BtnMask/BtnRect/Grid/VipWeekIcon/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "shop icon6");
            CachedTransform.Find("ActivityPanel/TopBtn/BtnMask/BtnRect/Grid/AllGodTreasureBtn/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "shop icon2");
            CachedTransform.Find("ActivityPanel/TopBtn/BtnMask/BtnRect/Grid/HeavenTreasureBtn/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("activity", "treasure");
            CachedTransform.Find("ActivityPanel/TopBtn/BtnMask/BtnRect/Grid/BuyGoldIcon/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "shop icon3");
            CachedTransform.Find("ActivityPanel/TopBtn/BtnMask/BtnRect/Grid/ExchangeBtn/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("activity", "change gift");
            CachedTransform.Find("ActivityPanel/TopBtn/BtnMask/BtnRect/Grid/MonthCardBtn/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "shop icon4");
        }
    }
}
