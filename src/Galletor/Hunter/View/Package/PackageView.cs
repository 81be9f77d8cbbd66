/*
 * Package screen loaded from its prefab. Awake fills the static labels from LanguageSystem and
 * opens the settings dialog from SetBtn. updatePackageInfo rebuilds the grid through
 * PackageController. OnHide drops the InitPackage handler that PackageItem.ItemBtnClick attaches
 * to PackageDataChanged, so a hidden view stops being rebuilt.
 */
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.GameTime;

namespace Galletor.Hunter.View.Package
{
    [RequirePrefab("GUI/Package/PackageView")]
    public class PackageView : SceneBase
    {
        public Button buildBtn;
        public Button smeltingBtn;
        public Text text;
        public GameObject Grid;
        public Button LeftBtn;
        public Button RightBtn;
        public Text PageText;
        public Button SetBtn;

        public void updatePackageInfo()
        {
            PackageController.Instance.InitPackage();
        }

        protected override void Awake()
        {
            base.Awake();
            transform.Find("Top/Tips/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Package", "tips");
            string path = ResourceManager.GetPath(false, true, "Package/zi-dazao");
            transform.Find("Bottom/Build/Text").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-dazao");
            path = ResourceManager.GetPath(false, true, "Package/zi-ronglian");
            transform.Find("Bottom/Smelting/Text").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-ronglian");
            // Bound only in Awake, so the handler is attached once for each view instance.
            this.SetBtn.onClick.AddListener(() =>
            {
                DialogSystem.Instance.ShowSettingDialog();
            });
        }

        protected override void OnHide()
        {
            base.OnHide();
            PackageModel.Instance.PackageDataChanged -= PackageController.Instance.InitPackage;
        }
    }
}
