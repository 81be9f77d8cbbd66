/*
 * Drives a health bar for one Unit, with an optional mana sub-bar found under a child named
 * "UnitStateBar". Awake looks up the slider children by path and empties both bars, and assigning
 * Unit then styles the name text and bar sprites through SetBarInfo. Each frame, Update compares
 * the unit's Hp, Mp and title with cached values and, on any change, pushes new fractions through
 * SetValue or SetMpValue and restyles the bar. Each bar pairs a front slider that jumps straight
 * to the new fraction with a back slider that DOTween moves over one second, so a loss shows as a
 * trailing band.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Combat.Huds
{
	/// <summary>
	/// UnitStateBar.
	/// </summary>
	public class UnitStateBar : MonoBehaviour
	{
		/// <summary>
		/// Indexed by the unit's type2 for the name colour of units whose type2 is 3 or more, so
		/// type2 must stay below the 11 entries here.
		/// </summary>
		public static Color[] QualityColor = new Color[] 
		{
			Color.white,
			Color.white,
			Color.white,
			Color.green,
			Color.blue,
			Color.magenta,
			Color .Lerp( Color.red,Color.yellow,0.5f),
			Color.red,
			Color.magenta,
			Color.magenta,
			Color.magenta,
		};

		/// <summary>
		/// Setting a unit restyles the bar at once, so the value must be non-null and Awake must
		/// already have run; destoryUnit clears the backing field directly instead of going through
		/// this setter.
		/// </summary>
		public Unit Unit
		{
			get 
			{
				return _unit; 
			}
			set
			{
				_unit = value;
				SetBarInfo();
			}
		}

		private Unit _unit;
		/// <summary>
		/// Last Hp and Mp values pushed to the bars. Update compares against them to skip unchanged
		/// frames, and both start at 0.
		/// </summary>
		private float mValue;
		private float mMpValue;
		/// <summary>
		/// Title id last shown by SetTitle. Update compares its string form with the unit's title.
		/// </summary>
		private int mTitle;

		private Text mNameText;
		private Slider BackSlider;
		private Text mValueText;
		private Slider mSlider;
		private Transform mFillArea;

		private Image mTitleImage;
		private Text mSkillText;

		private Slider mMpSlider;
		private Slider mMpBackSlider;
		private Transform mMpFillArea;

		/// <summary>
		/// Maps current/max onto the slider's 0..1 range. For example, 250 of 1000 sets the front
		/// slider to 0.25, tweens the back slider to 0.25 and shows "25%".
		/// </summary>
		public void SetValue(float current, float max)
		{
			// A zero max would divide by zero below, so the bar is emptied and hidden at once
			// without tweening.
			if (max == 0)
			{
				mFillArea.gameObject.SetActive(false);
				mSlider.value = 0;
				if (mValueText != null)
				{
					mValueText.text = "0%";
				}

				if (BackSlider != null)
				{
					BackSlider.value = 0;
				}
				
				return;
			}

			// At zero, the fill area is hidden only after the back slider has drained, so the
			// trailing band stays visible during the one-second tween.
			if (current == 0)
			{
				if (BackSlider != null)
				{
					BackSlider.DOValue(0f, 1, false).OnComplete(() => {
						if (mFillArea != null)
						{
							mFillArea.gameObject.SetActive(false);
						}
					});;
				}
			}
			else
			{
				mFillArea.gameObject.SetActive(true);
			}

			mSlider.value = current / max;
			if (BackSlider != null)
			{
				BackSlider.DOValue(current/max, 1, false);
			}

			if (mValueText != null)
			{
				// f0 rounds to a whole percent, so a value of 0.456 shows "46%".
				mValueText.text = string.Format("{0:f0}%", (mSlider.value * 100));
			}
		}

		/// <summary>
		/// A floating bar goes with its unit; the HUD's own boss bar only lets go of it.
		/// </summary>
		public void destoryUnit()
		{
			_unit = null;
			if (name != "BossHpBar")
				Destroy(gameObject);
		}

		/// <summary>
		/// mValueText is assigned only in SetBarInfo for monsters whose type2 is 3 or more, so
		/// until then it is null. The next SetValue call replaces this text again.
		/// </summary>
		public void SetValueText(string content)
		{
			mValueText.text = content;
		}

		/// <summary>
		/// Uses the same front-and-back scheme as SetValue for the mana sub-bar, but shows no text,
		/// and does nothing when this bar has no sub-bar.
		/// </summary>
		public void SetMpValue(float current, float max)
		{
			if( mMpSlider == null )
			{
				return;
			}

			if (max == 0)
			{
				mMpFillArea.gameObject.SetActive(false);
				mMpSlider.value = 0;
				if (mMpBackSlider != null)
				{
					mMpBackSlider.value = 0;
				}
				return;
			}

			// Negative mana is clamped to 0 so the slider fraction never goes below its range.
			if (current <= 0)
			{
				current = 0;

				if (mMpBackSlider != null)
				{
					mMpBackSlider.DOValue(0f, 1, false).OnComplete(() => {
						if (mMpFillArea != null)
						{
							mMpFillArea.gameObject.SetActive(false);
						}
					});;
				}
			}
			else
			{
				mMpFillArea.gameObject.SetActive(true);
			}

			mMpSlider.value = current / max;
			if (mMpBackSlider != null)
			{
				mMpBackSlider.DOValue(current / max, 1, false);
			}
		}

		/// <summary>
		/// Runs from the Unit setter and from Update whenever Hp, Mp or title changes. It hides the
		/// title image first, so only SetTitle, which runs just for players, can show it again. The
		/// monster, player and god-head checks are independent, so a unit flagged as more than one
		/// gets each branch applied in order.
		/// </summary>
		private void SetBarInfo()
		{
			if( mTitleImage != null )
			{
				mTitleImage.gameObject.SetActive(false);
			}
			//怪物
			if( this.Unit.Properties.IsMonster )
			{
				Sprite HPImg =  ResourcesUtil.LoadSprite("Sprites/Combat/EnergyHPBar");
				this.BackSlider.GetComponent<Image>().overrideSprite = HPImg;
				(this.mFillArea.Find("Fill").GetComponent<Image>()).overrideSprite = HPImg;

				this.mNameText.gameObject.SetActive(true);
				//Boss
				if(this.Unit.Properties.type2 >= 3)
				{
					// Only this branch binds the percentage text, which it reads from a child
					// named "HpText".
					this.mValueText = (this.transform.Find("HpText").GetComponent<Text>());
					this.mNameText.text = string.Format("{0}级 {1}【领主】",this.Unit.Properties.Level, this.Unit.Properties.Name);
					this.mNameText.color = QualityColor[this.Unit.Properties.type2];
				}
				else if (this.mNameText != null)
				{
					// A type2 of 1 uses white; any other value below 3 uses the blue shade.
					string scolor = this.Unit.Properties.type2 == 1 ? "#ffffff" : "#3F90FF";
					this.mNameText.text = String.Format("<color={1}>{0}级 {2}</color>", this.Unit.Properties.Level, scolor, this.Unit.Properties.Name);				
				}			
			}	

			if( this.Unit.Properties.IsPlayer )
			{
				this.mNameText.gameObject.SetActive(true);
				// Camp 1 gets one colour scheme and the player bar sprite, while other camps get
				// red text and the energy sprite.
				if (this.Unit.Properties.Camp == 1) 
				{
					// The Reincarnation text is split on '_' and its first part is parsed as an
					// int, so "2_5" gives 2. A non-numeric first part throws a FormatException.
					if (this.Unit.Properties.Reincarnation != null && this.Unit.Properties.Reincarnation != string.Empty)
					{
						string[] nameStrArray = this.Unit.Properties.Reincarnation.Split('_');
						this.mNameText.text = String.Format("<color=#E30BFD>{0}</color>\n<color=#00FF00>{1}转</color>{2}级 {3}", this.Unit.Properties.LegionName, int.Parse(nameStrArray[0]), this.Unit.Properties.Level, this.Unit.Properties.Name);
					}
					else
					{
						this.mNameText.text = String.Format("<color=#E30BFD>{0}</color>\n<color=#00FF00>{1}转</color>{2}级 {3}", this.Unit.Properties.LegionName, 0, this.Unit.Properties.Level, this.Unit.Properties.Name);
					}

					Sprite HPImg =  ResourcesUtil.LoadSprite("Sprites/Combat/PlayerHPBar");
					
					this.SetTitle();
					
					this.BackSlider.GetComponent<Image>().overrideSprite = HPImg;
					(this.mFillArea.Find("Fill").GetComponent<Image>()).overrideSprite = HPImg;
				}
				else
				{
					this.mNameText.text = String.Format("<color=#E41401>{0}\n{1}级 {2}</color>", this.Unit.Properties.LegionName, this.Unit.Properties.Level, this.Unit.Properties.Name);

					Sprite HPImg =  ResourcesUtil.LoadSprite("Sprites/Combat/EnergyHPBar");

					this.SetTitle();

					this.BackSlider.GetComponent<Image>().overrideSprite = HPImg;
					(this.mFillArea.Find("Fill").GetComponent<Image>()).overrideSprite = HPImg;
				}
			}		

			//史诗神兽
			if( this.Unit.Properties.IsGodHead )
			{
				this.mNameText.gameObject.SetActive(true);
				if (this.Unit.Properties.Camp == 1) 
				{
					this.mNameText.text = String.Format("<color=#E30BFD>{0}</color>", this.Unit.Properties.Name);
					
					Sprite HPImg =  ResourcesUtil.LoadSprite("Sprites/Combat/PlayerHPBar");
					
					this.BackSlider.GetComponent<Image>().overrideSprite = HPImg;
					(this.mFillArea.Find("Fill").GetComponent<Image>()).overrideSprite = HPImg;
				}
				else
				{
					this.mNameText.text = String.Format("<color=#E41401>{0}</color>", this.Unit.Properties.Name);
					
					Sprite HPImg =  ResourcesUtil.LoadSprite("Sprites/Combat/EnergyHPBar");
					this.BackSlider.GetComponent<Image>().overrideSprite = HPImg;
					(this.mFillArea.Find("Fill").GetComponent<Image>()).overrideSprite = HPImg;
				}			
			}	
		}

		private void SetTitle()
		{
			// Both "0" and an empty title mean no title. Otherwise the id is cached in mTitle and
			// the icon name is looked up from the static data.
			if(!String.IsNullOrEmpty(this.Unit.Properties.title) && this.Unit.Properties.title != "0")
			{
				int titleId = int.Parse(this.Unit.Properties.title);
				this.mTitle = titleId;
				TitleVo titleVo = StaticHttpData.Instance.getTitleById(titleId);
				this.mTitleImage.gameObject.SetActive(true);
				this.mTitleImage.sprite =  ResourcesUtil.LoadSprite("icon/" + titleVo.title);
			}
		}

		/// <summary>
		/// Optional children (back slider, name, title, skill text and mana sub-bar) stay null when
		/// absent, and later code checks only some of them for null. The Slider on this object and
		/// the "Fill Area" child are assumed to exist.
		/// </summary>
		protected void Awake()
		{
			this.mSlider = this.GetComponent<Slider>();
			this.mSlider.wholeNumbers = false;
			this.mSlider.maxValue = 1;
			this.mSlider.minValue = 0;
			this.mFillArea = this.transform.Find("Fill Area");
			if (this.transform.Find("BackArea/Back") != null)
			{
				BackSlider = this.transform.Find("BackArea/Back").GetComponent<Slider>();
			}

			if( this.transform.Find("NameText") != null )
			{
				this.mNameText = ( this.transform.Find("NameText").GetComponent<Text>() );
			}

			if( this.transform.Find("Title") != null )
			{
				this.mTitleImage = this.transform.Find("Title").GetComponent<Image>();
			}

			if( this.transform.Find("SkillText") != null )
			{
				this.mSkillText = this.transform.Find("SkillText").GetComponent<Text>();
			}

			if (this.transform.Find("UnitStateBar") != null)
			{
				mMpSlider = this.transform.Find("UnitStateBar").GetComponent<Slider>();
				mMpSlider.wholeNumbers = false;
				mMpSlider.maxValue = 1;
				mMpSlider.minValue = 0;
				
				if (this.transform.Find("UnitStateBar/BackArea/Back") != null)
				{
					mMpBackSlider = this.transform.Find("UnitStateBar/BackArea/Back").GetComponent<Slider>();
				}
				
				mMpFillArea = this.transform.Find("UnitStateBar/Fill Area");
			}

			// Starts both bars empty and hidden until Update sees the unit's first values.
			this.SetValue(0, 0);
			this.SetMpValue(0, 0);
		}

		protected void Update()
		{
			if (this.Unit == null)
			{
				return;
			}

			// A difference in any of the three values triggers an update. The bars are redrawn
			// only for the value that changed, but SetBarInfo reloads the sprites and name text
			// every time.
			if (_unit.Properties.Hp != mValue || _unit.Properties.Mp != mMpValue || mTitle.ToString() != _unit.Properties.title)
			{
				if (_unit.Properties.Hp != mValue )
				{
					this.SetValue(_unit.Properties.Hp, _unit.Properties.MaxHp);
					mValue = _unit.Properties.Hp;
				}

				if (_unit.Properties.Mp != mMpValue)
				{
					this.SetMpValue(_unit.Properties.Mp, _unit.Properties.MaxMp);
					mMpValue = _unit.Properties.Mp;
				}

				this.SetBarInfo();
			}
		}
	}
}
