/*
 * Builds the world map scene: it sizes the stage grid cells, sets the rule button caption, and
 * wires the rule and mail buttons. The rule button fills the localized rule text with award
 * amounts taken from WorldMapController.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.View.Society;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Controller.Mail;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework.Dialog;
namespace Galletor.Hunter.View.WorldMap
{
	[RequirePrefab("GUI/WorldMap/WorldMapView")]
	public class WorldMapView : SceneBase
	{
		public	GridLayoutGroup	mLayoutGroup	= null;
		public Button mRuleButton;
		public Button mMailButton;
		public Text mRuleButtonText;
		public Text mOwnCity;
		protected override void Awake()
		{
			mRuleButton.onClick.AddListener(OnRuleButtonClick);
			mMailButton.onClick.AddListener(OnMailButtonClick);
			// Cell width stays fixed while height follows the scale factor; a factor of 2 gives
			// 1536 by 1332.
			mLayoutGroup.cellSize =
				new Vector2(1536, 666 * M6Main.Instance.ScaleFactor);
			mRuleButtonText.text = Singleton<LanguageSystem>.Instance.getText("IsExamine", "rule_btn");
		}
		public override void Show()
		{
			base.Show();
		}
		private void OnRuleButtonClick()
		{
			string text = Singleton<LanguageSystem>.Instance.getText("IsExamine", "rule_tips");
			
			// Ref arguments must be assigned before the call, so both start at 0 and GetAward
			// fills them.
			long money = 0;
			long goods = 0;
			WorldMapController.Instance.GetAward(ref money, ref goods);
			DialogSystem.Instance.ShowLogScrollDialog(string.Format(text, money.ToString(), goods.ToString()),
			                                          Singleton<LanguageSystem>.Instance.getText("IsExamine", "rule_award"),
			                                          null);
			
		}
		private void OnMailButtonClick()
		{
			MailController.Instance.Show(true);
		}
	}
}
