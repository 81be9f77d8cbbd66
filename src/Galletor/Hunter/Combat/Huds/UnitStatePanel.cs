/*
 * Shows a panel for one assigned Unit: level, name, legion, portrait, VIP mark and HP/MP bars.
 * Awake binds the children by fixed names and needs all of them to exist. Update rewrites every
 * field each frame with no change detection, then feeds the two UnitStateBar children through
 * SetValue.
 */
using UnityEngine;
using UnityEngine.UI;

using Galletor.Hunter;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Model;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.Combat.Huds
{
	/// <summary>
	/// UnitStatePanel.
	/// </summary>
	public class UnitStatePanel : MonoBehaviour
	{
		/// <summary>
		/// Set from outside. While it is null, Update does nothing and the labels keep their last
		/// content.
		/// </summary>
		public Unit Unit;

		private UnitStateBar mHpBar;
		private UnitStateBar mMpBar;
		private Text mNameLabel;
		private	Text mLevelLabel;
		private	Text mLegionLabel;
		private	Image mPortraitImage;

		private Image mVipMark;
		private ImgStrView mNumISV;

		protected void Awake()
		{
			this.mHpBar = this.transform.Find("UnitStateBar - Hp").GetComponent<UnitStateBar>();
			this.mMpBar = this.transform.Find("UnitStateBar - Mp").GetComponent<UnitStateBar>();
			this.mNameLabel = this.transform.Find("Text - Name").GetComponent<Text>();
			this.mNameLabel.text = string.Empty;
			this.mLevelLabel = this.transform.Find("Text - Level").GetComponent<Text>();
			this.mLevelLabel.text = string.Empty;
			this.mLegionLabel = this.transform.Find("Text - Legion").GetComponent<Text>();
			this.mLegionLabel.text = string.Empty;
			this.mPortraitImage = this.transform.Find("Image - Portrait").GetComponent<Image>();

			this.mVipMark = transform.Find("Image - Vip").GetComponent<Image>();
			this.mNumISV = mVipMark.GetComponentInChildren<ImgStrView>();
		}

		protected void Update()
		{
			if (this.Unit == null)
				return;
			UnitPropertyCollection properties = this.Unit.Properties;
			this.mLevelLabel.text = string.Format("{0}级", properties.Level);

			if (properties.IsMonster)
			{
				// Indexed by type2, so monsters need a type2 between 0 and 3; index 0 gives an
				// empty colour.
				string[] typeName = new string[]{string.Empty, "#ffffff", "#3F90FF", "#ff7800"};
				this.mVipMark.gameObject.SetActive(false);
				this.mPortraitImage.overrideSprite = ResourcesUtil.Load("icon/head/74X74/" + properties.Icon, typeof(Sprite)) as Sprite;
				// The legion name, if any, is put in brackets and coloured by type2, and the unit
				// name is appended after it.
				this.mNameLabel.text = string.IsNullOrEmpty(properties.LegionName) ? string.Empty : string.Format("<color={0}>[{1}]</color>", typeName[properties.type2], properties.LegionName);
				this.mNameLabel.text += properties.Name;
			}

			if (properties.IsPlayer)
			{
				this.mNameLabel.text = properties.Name;
				mNumISV.SetValue(properties.VipLevel.ToString(), ImgStrView.PivotType.Left);
				string iconName = string.Empty;
				// Sex values 1, 2 and 3 each pick a different portrait, and any other value falls
				// back to the same icon as 1.
				switch ((int)properties.Sex)
				{
					case 1:
						iconName = "icon/man_74";
						break;
						
					case 2:
						iconName = "icon/woman_74";
						break;
						
					case 3:
						iconName = "icon/barbarian_74";
						break;

					default:
						iconName = "icon/man_74";
						break;
				}
				this.mPortraitImage.overrideSprite = ResourcesUtil.Load(iconName, typeof(Sprite)) as Sprite;

				this.mLegionLabel.text = string.IsNullOrEmpty(properties.LegionName) ?
					string.Empty : string.Format( "[{0}]", properties.LegionName );
			}

			mHpBar.SetValue(properties.Hp, properties.MaxHp);
			// The MP bar goes through the same SetValue as HP, so it also shows a percentage and a
			// trailing tween.
			mMpBar.SetValue(properties.Mp, properties.MaxMp);
		}
	}
}
