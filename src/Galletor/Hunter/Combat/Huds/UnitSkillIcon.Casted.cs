using DG.Tweening;
using UnityEngine;

namespace Galletor.Hunter.Combat.Huds
{
	public partial class UnitSkillIcon
	{
		private const float CastPulseTime = 0.1f;

		/// <summary>
		/// The icon swells and settles back once per cast; Update then shows the cooldown.
		/// </summary>
		private void onSkillCasted()
		{
			this.transform.DOScale(1.2f, CastPulseTime).OnComplete(() =>
			{
				if (this != null)
					this.transform.DOScale(1f, CastPulseTime);
			});
		}
	}
}
