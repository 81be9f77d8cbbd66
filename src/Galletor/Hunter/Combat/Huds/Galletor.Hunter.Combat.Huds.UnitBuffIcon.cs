/*
 * Shows a buff's remaining seconds and a cooldown-style mask, refreshed every frame from Buff;
 * with no Buff it stays blank.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Combat.Huds
{
	using Galletor.Hunter.Combat.Entities;

	public class UnitBuffIcon : MonoBehaviour
	{
		protected void Awake()
		{
			this.mRemainTimeText = this.transform.Find("Text - RemainTime").GetComponent<Text>();
			this.mMaskerImage = this.transform.Find("Image - Masker").GetComponent<Image>();
			this.setProgress(0, 0);
		}

		protected void Update()
		{
			if (this.Buff == null) { return; }
			this.setProgress(Buff.Remain, Buff.Duration);
		}

		public UnitBuff Buff
		{
			get;
			set;
		}

		private void setProgress(float remainTime, float duration)
		{
			// A negative remain or a non-positive duration blanks the icon, which also avoids
			// dividing by zero. Remain 2.3 of 10 shows "3s" and fills 0.77.
			if(remainTime < 0 || duration <= 0) 
			{
				this.mRemainTimeText.text = string.Empty;
				this.mMaskerImage.fillAmount = 0;
			}
			else
			{
				this.mRemainTimeText.text = string.Format("{0}s", Mathf.Ceil(remainTime));
				this.mMaskerImage.fillAmount = 1 - remainTime / duration;
			}
		}

		private Text mRemainTimeText;

		private Image mMaskerImage;
	}
}
