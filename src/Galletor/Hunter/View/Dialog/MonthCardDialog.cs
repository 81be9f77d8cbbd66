/*
 * Month card purchase dialog. Awake fills its fixed labels from the language tables by child path,
 * and Init makes the buy button run the caller's action and then close the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Dialog;
using System;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Recharging;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Dialog
{
	[RequirePrefab("GUI/Recharge/MonthCardDlg")]
    public class MonthCardDialog : Galletor.Hunter.Framework.Dialog.DialogBase
    {
		public Button BuyBtn;

		public MonthCardDialog():base()
		{
		}

		/// <summary>
		/// Each call adds another listener, so calling Init twice runs the callback twice per
		/// click.
		/// </summary>
		public void Init(Action callback)
		{
			BuyBtn.onClick.AddListener(() =>
			{
				callback();
				// The callback runs before close, so it still executes while the dialog is open.
				close();
			});
		}

		protected override void Awake()
		{
			base.Awake();
			// Each path must exist under this dialog's transform; Find returns null for a missing
			// child, and GetComponent would then throw.
			transform.Find("TextGrid/GO1/Text1").GetComponent<Text>().text = LanguageSystem.Instance.getText("recharge", "monthCard1");
			transform.Find("TextGrid/GO2/Text1").GetComponent<Text>().text = LanguageSystem.Instance.getText("recharge", "monthCard2");
			transform.Find("TextGrid/GO2/Text3").GetComponent<Text>().text = LanguageSystem.Instance.getText("recharge", "monthCard3");
			transform.Find("TextGrid/GO2/Text5").GetComponent<Text>().text = LanguageSystem.Instance.getText("recharge", "monthCard4");
			transform.Find("TextGrid/GO3/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("recharge", "monthCard5");
			transform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("recharge", "monthCardTips");
			transform.Find("MonthCardDlg/Image").GetComponent<Text>().text = LanguageSystem.Instance.getText("button", "lijigoumai");
		}
    }
}
