/*
 * Announces a VIP level-up: Awake fills the fixed title, tips and button labels from the language
 * table, and Init puts the new level into the main text and wires the button to open the VIP
 * dialog and then close this one.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Dialog
{
	[RequirePrefab("GUI/Dialog/VIPLvUpDialog")]
	public class VIPLvUpdialog : DialogBase
	{
        public Text VipLvText;
        public Button CheckBtn;

        public void Init(int lv)
        {
            // The level is substituted into the "VipLvText" template from the "VIPLvUpdialog"
            // section.
            VipLvText.text =LanguageSystem.Instance.getReplaceTxt("VIPLvUpdialog","VipLvText",lv);

            // Clearing listeners before adding one keeps repeated Init calls from stacking
            // handlers that would open the VIP dialog several times per click.
            CheckBtn.onClick.RemoveAllListeners();
            CheckBtn.onClick.AddListener(delegate()
            {
                DialogSystem.Instance.ShowVipDialog();
                this.close();
            });
        }

        protected override void Awake()
	    {
            base.Awake();
            transform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("VIPLvUpdialog", "title");
            transform.Find("TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("VIPLvUpdialog", "tips");
            transform.Find("CheckButton/Image").GetComponent<Text>().text = LanguageSystem.Instance.getText("button", "chakantequan");
        }
    }
}
