/*
 * Moves a Unit toward a target point or a followed entity, turning it first and then translating
 * it along its own forward axis. MoveTo and Follow set DesiredPosition, which Update consumes each
 * frame, playing run or stand animations and clearing the target on arrival.
 */
using UnityEngine;
using Galletor.Hunter.Combat.Entities;

namespace Galletor.Hunter.Combat.Movements
{
	/// <summary>
	/// UnitMovement.
	/// </summary>
	public class UnitMovement : MonoBehaviour
	{
        public float AngularSpeed = 6;
        /// <summary>
        /// Null means idle, and IsMoving reads it.
        /// </summary>
        public Vector3? DesiredPosition;
		public Entity Following;
        public bool IsMoving
        {
            get { return this.DesiredPosition != null; }
        }
		public float Speed = 6;
        public float StopDistance;

		private Unit mUnit;
		private bool mIsFollowingOnce;

		public void Follow(Entity entity, bool once)
		{
			this.Following = entity;
			this.DesiredPosition = this.Following.Transform.position;
			this.mIsFollowingOnce = once;
		}

		public void MoveTo(Vector3 position)
		{
			this.DesiredPosition = position;
		}

		protected void Awake()
		{
			this.mUnit = GetComponent<Unit>();

			// God-head units move slower, at 4 instead of the default 6.
			if (mUnit.Properties.IsGodHead) 
			{
				Speed = 4;
			}
		}

		protected void Update()
		{
			if (this.Following != null)
			{
				if (mUnit.Properties.IsGodHead) 
				{
					// God-head units aim 1.5 units off the followed entity in x and z, so they
					// travel beside it rather than on top of it.
					this.DesiredPosition = new Vector3(Following.Transform.position.x + 1.5f, Following.Transform.position.y, Following.Transform.position.z+1.5f);
				} else 
				{
					this.DesiredPosition = this.Following.Transform.position;
				}
			}

			if (this.DesiredPosition == null)
				return;

			var isRunning = this.performRotation();
			if (isRunning == true)
			{
				this.mUnit.Animation.PlayRun();
			}

			var distance = (this.DesiredPosition - this.mUnit.Transform.position).Value.magnitude;
			// Arrival needs the unit to be within StopDistance and to have finished turning. A
			// persistent follow keeps Following set, so the next frame assigns a new
			// DesiredPosition.
			if (distance <= StopDistance)
			{
				if (isRunning == true)
				{
					this.mUnit.Animation.PlayRun();
				}
				else
				{
					this.DesiredPosition = null;
					if (this.mIsFollowingOnce)
					{
						this.Following = null;
						this.mUnit.Animation.Stop();
					}

					this.mUnit.Animation.PlayStand();
				}

			}
			else
			{
				this.performToward();
				this.mUnit.Animation.PlayRun();
				this.mUnit.RefreshHPBarPos();
			}

		}

		private bool performRotation()
		{
            var from = this.mUnit.Transform.forward;
			var to = (this.DesiredPosition - this.mUnit.Transform.position).Value;

            // Being within 10 degrees counts as facing the target, and turning stops.
            if (Mathf.Abs(Vector3.Angle(from, to)) < 10f)
                return false;

			// Lerps the forward vector by deltaTime times AngularSpeed, so at 60 fps with a speed
			// of 6 it covers 10% of the remaining turn per frame.
			var lerp = Vector3.Lerp(from, to, Time.deltaTime * this.AngularSpeed);
			this.mUnit.Transform.forward = lerp;

		    return true;
        }

		private void performToward()
		{
			// Moves along the current facing, not straight at the target. For example, a Speed of
			// 6 at 60 fps moves 0.1 units per frame.
			this.mUnit.Transform.Translate(Vector3.forward * Time.deltaTime * this.Speed, Space.Self);
		}
	}
}
