/*
 * Scene view for smelting that keeps the controller's bag list in step with the package data while
 * the view is on screen. OnShow subscribes SmeltController.Instance.GetBagList to
 * PackageDataChanged, and OnHide removes it again. Awake fills the header and button labels with
 * localized text.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Smelt;

namespace Galletor.Hunter.View.Smelt
{
    [RequirePrefab("GUI/Smelt/SmeltView")]
    public class SmeltView : SceneBase
    {
        public Text SmeltNumText;  //洪荒熔炼值文本    
        public Button ChangeViewButton;  //切换洪荒熔炼值按钮
        public GameObject SmeltMartialPanel; //洪荒熔炼面板
        public Button FillButton;
        public Button SmeltButton;  //熔炼按钮
        public GameObject SmeltResult; //熔炼成功的panel
        public Button SetBtn;
        public Text Chip_1Text;
        public Text Chip_2Text;
        public Text Chip_3Text;
        public Text Chip_4Text;
        public Text Chip_5Text;
        protected override void OnShow()
        {
            base.OnShow();
            // The handler is subscribed on every show and removed on every hide. Without the
            // matching removal, each show would add one more GetBagList call per package change.
            Singleton<PackageModel>.Instance.PackageDataChanged += SmeltController.Instance.GetBagList;
        }
        protected override void OnHide()
        {
            base.OnHide();
            Singleton<PackageModel>.Instance.PackageDataChanged -= SmeltController.Instance.GetBagList;
        }
        /// <summary>
        /// Labels are localized once per instance. Each child path must match the prefab, or Find
        /// returns null and GetComponent throws.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            transform.Find("TopLine/SmeltNum").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("smelt", "current");
            transform.Find("TopLine/ChangeBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "ronglianshangdian");
            transform.Find("ButtomBtns/SmeltBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "ronglian");
            transform.Find("ButtomBtns/FillBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zidongronglian");
        }
    }
}
