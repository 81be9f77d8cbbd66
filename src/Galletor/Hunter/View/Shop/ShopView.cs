/*
 * Scene root for the shop. Awake localizes the six tab button labels and collects the tab
 * highlight objects, SelectTabBtn shows the highlight for one tab index, and Init hides the growth
 * and month-card buttons.
 */
namespace Galletor.Hunter.View.Shop
{
    using Galletor.Hunter.Util;
    using Framework;
    using UnityEngine;
    using UnityEngine.UI;
    using Galletor.Hunter.Model.VO.Common;
    using Galletor.Hunter.Controller.Shop;
    using Galletor.Hunter.Framework.Language;

    [RequirePrefab("GUI/Shop/ShopView")]
    public class ShopView : SceneBase
    {
        public GameObject ShopPanel;
        public Button ShopIconBtn;
        public Button TreasureIconBtn;
        public Button BuyGoldBtn;
        public Button MonthCardBtn;
        public Button GrowthBtn;
        public Button VipWeekBtn;
        public GameObject ButtonPanel;

        /// <summary>
        /// Holds only the shop tab's Choose object, so index 0 is the only index that can show a
        /// highlight.
        /// </summary>
        private GameObject[] _tabBtnChooses;

        protected override void Awake()
        {
            base.Awake();

            ShopIconBtn.transform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "shop icon1");
            TreasureIconBtn.transform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "shop icon2");
            BuyGoldBtn.transform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "shop icon3");
            MonthCardBtn.transform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "shop icon4");
            GrowthBtn.transform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "shop icon5");
            VipWeekBtn.transform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "shop icon6");
            _tabBtnChooses = new GameObject[]
            {
                ShopIconBtn.transform.Find("IconImage/Choose").gameObject,
            };
        }

        public void SelectTabBtn(int index)
        {
            int i = _tabBtnChooses.Length;
            // Counts down from Length-1 to 0 and activates only the entry whose position equals
            // index; an out-of-range index hides every entry.
            while (i-- > 0)
            {
                _tabBtnChooses[i].SetActive(i == index);
            }
        }

        /// <summary>
        /// Both flags are ignored, so the two buttons are hidden whatever values are passed.
        /// </summary>
        public void Init(bool growthActivity, bool rechargeMonthActivity)
        {
            GrowthBtn.gameObject.SetActive(false);
            MonthCardBtn.gameObject.SetActive(false);
        }

    }
}
