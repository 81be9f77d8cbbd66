/*
 * Displays one skill as a clickable icon with a cooldown mask and seconds text, and shows a tips
 * dialog describing the skill when clicked. Setting Skill moves the Casted subscription to the new
 * skill and reloads its sprite. Update reads the cooldown state every frame. clickSkill assembles
 * a localized rich-text description from the skill info and the next level's info.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Galletor.Hunter.Combat.Huds
{
	using Galletor.Hunter.Combat.Entities;
	using Galletor.Hunter.Framework.Common;
	using Galletor.Hunter.Framework.Dialog;
	using Galletor.Hunter.Framework.Language;
	using Galletor.Hunter.Model.VO.Common;
	using Galletor.Hunter.Util;

	public partial class UnitSkillIcon : MonoBehaviour
	{
		protected void Awake()
		{
			this.mRemainTimeText = this.transform.Find("Text - RemainTime").GetComponent<Text>();
			mRemainTimeText.gameObject.SetActive(false);
			this.mMaskerImage = this.transform.Find("Image - Masker").GetComponent<Image>();
			this.mForegroundImage = this.transform.Find("Image - Foreground").GetComponent<Image>();
			// Adds a Button if it is missing and otherwise replaces its listeners, so clickSkill
			// is registered exactly once either way.
			if (gameObject.GetComponent<Button>() == null)
			{
				gameObject.AddComponent<Button>().onClick.AddListener(clickSkill);
			}

			else
			{
				gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
				gameObject.GetComponent<Button>().onClick.AddListener(clickSkill);
			}
		}

		protected void Update()
		{
			// When IsCooldown is true the text is hidden and the mask empty. Otherwise Cooldown is
			// shown rounded, so 2.6 becomes "3s", and the mask is filled to CooldownPercent.
			if (mSkill.IsCooldown)
			{
				this.mRemainTimeText.gameObject.SetActive(false);
				this.mMaskerImage.fillAmount = 0;
			}
			else
			{
				this.mRemainTimeText.gameObject.SetActive(true);
				this.mRemainTimeText.text = string.Format("{0}s", Mathf.RoundToInt(this.mSkill.Cooldown));
				this.mMaskerImage.fillAmount = this.mSkill.CooldownPercent;
			}
		}

		public UnitSkill Skill
		{
			get
			{
				return this.mSkill;
			}
			set
			{
				// Order matters: unhook reads the old mSkill before it is replaced.
				if (this.mSkill == value) { return; }
				this.unhook(this.mSkill);
				this.hook(value);
				this.update(value);
				this.mSkill = value;
			}
		}

		private void hook(UnitSkill skill)
		{
			if (skill == null) { return; }
			skill.Casted += this.onSkillCasted;
		}

		private void unhook(UnitSkill skill)
		{
			if (skill == null) { return; }
			skill.Casted -= this.onSkillCasted;
		}

		private void update(UnitSkill skill)
		{

			Sprite sp = ResourcesUtil.LoadSprite("icon/Skills/" + skill.Info.GetIcon) as Sprite;

			// An unlock level above the owner's level greys the foreground image.
			if (skill.Info.unlock > skill.Owner.Properties.Level)
			{
				var m = Resources.Load<Material>("Materials/Grey Material");
				mForegroundImage.material = m;

			}
				
				// Falls back to a default skill sprite when the icon path loads nothing.
				if (sp==null)
			{
				sp = ResourcesUtil.LoadSprite("Sprites/Skills/skill_1") as Sprite;
			}
			this.mForegroundImage.sprite = sp;
		}

		private void clickSkill() {
			// Locked means the unlock level exceeds the owner's level. It decides between the
			// level suffix and the locked text, and which section follows.
			bool isLock = mSkill.Info.unlock > mSkill.Owner.Properties.Level;
			var nextSill= StaticHttpData.Instance.GetSkill(mSkill.Info.next_id);
				string s  = string.Empty;
			s += string.Format("<color=#E30BFD>{0}</color>", mSkill.Info.GetName);
			if (!isLock)
			{
				s += "  <color=#57F10B> " + mSkill.Info.level + "级</color>\n";
			}
			else
			{
				s += LanguageSystem.Instance.getText("UnitSkillIcon", "wjs");
			}
				s += LanguageSystem.Instance.getText("UnitSkillIcon", "jnsm")+ mSkill.Info.GetDesc;
			// Unlocked with a next level: adds the next level's description and its unlock level,
			// coloured red if still above the owner's level and green otherwise, then the
			// levelup_misc value.
			if (!isLock && nextSill != null) {

				s += LanguageSystem.Instance.getText("UnitSkillIcon", "xjxg" )+ nextSill.GetDesc;

				string color ;
				if (nextSill.unlock > mSkill.Owner.Properties.Level)
				{
					color = "#E41401";
				}
				else {
					color = "#57F10B";
				}
				s += LanguageSystem.Instance.getText("UnitSkillIcon", "xydj") + string.Format(LanguageSystem.Instance.getText("UnitSkillIcon", "j"), color, nextSill.unlock);
				s += LanguageSystem.Instance.getText("UnitSkillIcon", "xhjnd") + mSkill.Info.levelup_misc;


			}
            else if (nextSill != null)
            {
				// Locked with a next level: adds the current skill's unlock level instead.
				s += "</color>\n";

				s += LanguageSystem.Instance.getText("UnitSkillIcon", "jsdj") + string.Format(LanguageSystem.Instance.getText("UnitSkillIcon", "j2"), mSkill.Info.unlock);

			}

			DialogSystem.Instance.ShowTipsDialog(s,500);

			}


		
		private Text mRemainTimeText;
		private Image mMaskerImage;
		private Image mForegroundImage;

		private UnitSkill mSkill;
	}
}
