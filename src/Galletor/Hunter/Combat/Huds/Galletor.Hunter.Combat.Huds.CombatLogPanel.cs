/*
 * Keeps a short queue of combat log lines and shows them in a child Text, sliding each batch into
 * place. AppendLine is the only writer of the queue. ShowReward and ShowTaskReward format reward
 * and quest messages into it, and ShowReward also sends a combined summary to the HUD and flies
 * item icons through the top message container. The run coroutine, started in Start, is the only
 * reader: it drains the whole queue at once, so lines appended in the same frame or during a slide
 * appear together in the next batch.
 */
namespace Galletor.Hunter.Combat.Huds
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Text;
	using DG.Tweening;
	using UnityEngine;
	using UnityEngine.UI;
	using Galletor.Hunter.Combat.Data;
	using Galletor.Hunter.Controller.CombatUI;
	using Galletor.Hunter.Controller.HUD;
	using Galletor.Hunter.Controller.TopMsg;
	using Galletor.Hunter.Framework.Common;
	using Galletor.Hunter.Framework.Language;
	using Galletor.Hunter.Model.Package;
	using Galletor.Hunter.View.Activity;
	using Galletor.Hunter.Util;

	public class CombatLogPanel : MonoBehaviour
	{

		public void AppendLine(string format, params object[] args)
		{
			//自动截去老行
			while (this.mTextList.Count >= 5)
			{
				this.mTextList.RemoveAt(0);
			}

			// With no args the text is stored as is, so braces in it are never parsed as
			// placeholders.
			if (args.Length == 0)
			{
				this.mTextList.Add(format);
			}
			else
			{
				this.mTextList.Add(string.Format(format, args));
			}
		}

		public void ShowReward(RewardInfo reward, PackageChangeVO pcv)
		{
			if (reward == null) { return; }

			string str = string.Empty;
			//金币
			if (reward.gold > 0)
			{
				this.AppendLine(LanguageSystem.Instance.getText("CombatLogPanel", "jingbic"), reward.gold);
				str += LanguageSystem.Instance.getText("CombatLogPanel", "jingbi") + reward.gold + "\n";
			}

			//经验
			if (reward.exp > 0)
			{
				this.AppendLine(LanguageSystem.Instance.getText("CombatLogPanel", "jingyanc"), reward.exp);
				str += LanguageSystem.Instance.getText("CombatLogPanel", "jingyan") + reward.exp + "\n";
			}

			//熔炼值
			if (reward.smelting > 0)
			{
				this.AppendLine(LanguageSystem.Instance.getText("CombatLogPanel", "ronglianzhic") + reward.smelting);
				str += LanguageSystem.Instance.getText("CombatLogPanel", "ronglianzhi") + reward.smelting + "\n";
			}

			//道具

			if (pcv != null)
			{
				foreach (var pivo in pcv.addItems)
				{
					if (CombatUIController.Instance.View.isActiveAndEnabled)
					{
						var itemIcon = DisplayUtils.CreateUiToParent(@"GUI/Activity/RebateActivity/ItemIcon", TopMsgController.Instance.container);
						itemIcon.GetComponent<ItemIconView>().Init(pivo);
						// The sign follows item count parity: three items give x = 90 and two give
						// x = -60, and every icon of one reward starts at the same spot.
						int tempdex = pcv.addItems.Length % 2 == 0 ? -1 : 1;
						itemIcon.transform.localPosition = new Vector3(tempdex * pcv.addItems.Length * 30, 0);
						itemIcon.transform.localScale = Vector3.one;
						TopMsgController.Instance.ShowItemMove(itemIcon, new Vector3(60, -400), 0.5f, 0.5f);

					}
					this.AppendLine(LanguageSystem.Instance.getText("CombatLogPanel", "huode") + " {0}", getTintItemNameById(pivo.itemId));
				}
			}

			// Called whenever reward is not null, even when no amount was positive and str is
			// still empty.
			HUDController.Instance.ShowCombatGetText(str);
		}

		public void ShowTaskReward(Galletor.Hunter.Model.VO.Common.QuestVO quest, RewardInfo reward, PackageChangeVO pcv)
		{
			if (quest == null) { return; }

			this.AppendLine(LanguageSystem.Instance.getText("CombatLogPanel", "renwuwancheng") + "<color=orange>" + quest.name + "</color>");
			this.ShowReward(reward, pcv);
		}

		protected void Awake()
		{
			this.mText = this.transform.Find("Text - Log").GetComponent<Text>();
			this.mText.text = string.Empty;
			// A copy of the default material, so the colour set in run affects only this Text and
			// not others sharing the default material.
			this.mText.material = new Material(this.mText.defaultMaterial);
		}

		protected void Start()
		{
			this.StartCoroutine(this.run());
		}

		private string getTintItemNameById(int id)
		{
			var itemVO = StaticHttpData.Instance.GetItem(id);
			if (itemVO == null) { return string.Empty; }

			var name = itemVO.name;
			var colors = new[]{ "#ffffff", "#00ff00", "#0000ff", "#7700ff", "#ff7700"};
			// quality indexes this five-entry table directly, so it is expected to be 0 to 4.
			var color = colors[itemVO.quality];
			return string.Format("<color={0}>{1}</color>", color, name);
		}

		private IEnumerator run()
		{
			while (true)
			{
				// Polls once per frame while nothing is queued.
				if (this.mTextList.Count == 0)
				{
					yield return null;
					continue;
				}
				StringBuilder sb = new StringBuilder();
				foreach (var line in this.mTextList)
				{
					sb.AppendLine(line);
				}
				this.mTextList.Clear();
				this.mText.material.color = Color.white;
				// Jumps the text up by twice its height, and the tween then slides it back to the
				// anchor origin; with height 40 and y 0 it starts at y 80.
				this.mText.rectTransform.anchoredPosition = new Vector3(this.mText.rectTransform.anchoredPosition.x,
																		this.mText.rectTransform.anchoredPosition.y + this.mText.rectTransform.sizeDelta.y * 2);
				this.mText.text = sb.ToString();
				if (this.mFadeTween != null) { this.mFadeTween.Kill(false); }
				// Waiting for the tween means the next batch never starts in the middle of a
				// slide.
				yield return this.mText.rectTransform.DOAnchorPos(Vector2.zero, 0.5f).OnComplete(() =>
					{
					}).WaitForCompletion();
			}
		}

		private Text mText;

		private readonly List<string> mTextList = new List<string>();

		private Tween mFadeTween;
	}
}
