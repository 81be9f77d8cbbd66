/*
 * Tracks how long a buff has existed since its Start. When a positive Duration has passed, it asks
 * its owning unit's buff collection to remove it, and that removal destroys the buff's GameObject.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Entities
{
	public class UnitBuff : MonoBehaviour
	{
		public float Duration;
		public int Id;

		public float Elapsed
		{
			get { return Time.time - mStartTime; }
		}

		public bool IsImmortal
		{
			get { return Duration <= 0.0f; }
		}

		public float Remain
		{
			// For example, a Duration of 3 started at 10s gives Remain 1.5 at 11.5s. After 13s the
			// clamp holds it at 0.
			get { return Mathf.Clamp(Duration - Elapsed, 0, float.MaxValue); }
		}

		protected void Start()
		{
			// The buff's GameObject sits under the Buffs holder, which is a child of the unit, so
			// the owner is found by searching up through the parents.
			mOwner = GetComponentInParent<Unit>();
			if (mOwner == null)
			{
				Debug.LogWarning("[Combat]Buff attach to nothing!");
			}
			mStartTime = Time.time;
		}

		protected void Update()
		{
			if (Duration > 0 && Elapsed > Duration)
			{
				mOwner.Buffs.Remove(this);
			}
		}

		private Unit mOwner;

		private float mStartTime;
	}
}
