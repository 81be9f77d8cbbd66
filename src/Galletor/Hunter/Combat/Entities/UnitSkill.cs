/*
 * Represents one skill of a unit. It stores the last cast time in local milliseconds and derives
 * the remaining cooldown in seconds. Cast deducts MP and raises Casted. Initialize must run before
 * any property that reads Info.
 */
using System;
using UnityEngine;

namespace Galletor.Hunter.Combat.Entities
{
	using Galletor.Hunter.Framework.Common;
	using Galletor.Hunter.Framework.GameTime;
	using Galletor.Hunter.Model.VO.Common;

	public class UnitSkill : MonoBehaviour
	{
		#region Fields

		private long mLastCastTime2;

		#endregion

		#region Properties
		
		/// <summary>
		/// Example: cooldown 5 s and a cast 2000 ms ago give 5 − 2 = 3 s; the clamp keeps the
		/// result at 0 or more.
		/// </summary>
		public float		Cooldown		{ get { return Mathf.Clamp(Info.cooldown - ((TimeManager.NowLocalMs - mLastCastTime2) / 1.0f / 1000), 0, float.MaxValue); } }
		/// <summary>
		/// Remaining fraction, e.g. 3 / 5 = 0.6.
		/// </summary>
		public float		CooldownPercent	{ get { return Cooldown / Info.cooldown; } }
		public SkillVO		Info			{ get; private set; }
		public bool			IsCooldown		{ get { return Cooldown <= 0; } }
		public Unit			Owner			{ get; private set; }

		#endregion

		#region Events

		public event Action Casted;

		#endregion

		#region Methods
		public void Cast()
		{
			// MP is deducted only for a positive cost, through SetMp, which bounds the new value.
			if (Info.cost_mp > 0)
				Owner.Properties.SetMp(Owner.Properties.Mp - Info.cost_mp);

			mLastCastTime2 = TimeManager.NowLocalMs;
			
			if (Casted != null)
				Casted();
		}
		
		public void Initialize(Unit owner, SkillVO skillInfo)
		{
			Owner = owner;
			Info = skillInfo;
		}
		#endregion
	}
}
