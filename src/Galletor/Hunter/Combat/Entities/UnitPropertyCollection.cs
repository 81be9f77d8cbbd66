/*
 * Holds a combat unit's stats as public fields and applies HP and MP updates bounded by their
 * maximums. SetHp also handles death: it notifies an AnimationEventSignal among the children and
 * broadcasts OnUnitDead on this GameObject. It then asks the CombatLogPlayer's HUD, once per unit,
 * to remove the unit's bar. The prefix of Id marks the unit as a monster, a player or a godhead.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Entities
{
	using Galletor.Hunter.Combat.Data;
	using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Model.User;
    using Galletor.Hunter.Util;
	
	public class UnitPropertyCollection : MonoBehaviour
	{
		#region Constructors

		public UnitPropertyCollection()
		{}
		
		#endregion
		
		#region Fields

		public int Camp;
		public long Hp;
		public string Id;
		public string LegionName;
		public int Level;
		public long MaxHp;
		public long MaxMp;
		public long Mp;
		public string Name;
		public Sex Sex;
		public int VipLevel;
		public string Icon;
		/// <summary>
		/// Passed to CombatHud.destoryUnitBar, where values below 3 remove a floating bar and
		/// values of 3 or more hide the boss bar.
		/// </summary>
		public int type2;
		public string Reincarnation;
		public string title;
        public int eternal;
        public int likewise;
		public int mount;

		#endregion
		#region Properties
		
		public bool IsAlive
		{
			get { return Hp > 0; }
		}
		
		public void SetHp(long value)
		{
			Hp = value.Clamp(0, MaxHp);

			// This branch runs on every call that lands at zero or below, so the death
			// notifications repeat; only the bar removal is guarded.
			if (Hp <= 0)
			{
				var eventReceiver = GetComponentInChildren<AnimationEventSignal>();
				
				if (eventReceiver != null)
					eventReceiver.OnUnitDead();

				// DontRequireReceiver avoids an error when no component handles OnUnitDead.
				SendMessage("OnUnitDead", SendMessageOptions.DontRequireReceiver);
				
				if (!_hasDestoryUnit)
				{
					// Requires a GameObject named CombatLogPlayer in the scene.
					var logPlayer = GameObject.Find("CombatLogPlayer").GetComponent<CombatLogPlayer>();

					logPlayer.Hud.destoryUnitBar(Id, type2);
					_hasDestoryUnit = true;
				}
			}
		}
		public void SetMp(long value)
		{
			Mp = value.Clamp(0, MaxMp);
		}

		public bool IsMonster
		{
			get { return Id != null && Id.StartsWith("m_"); }
		}
		public bool IsPlayer
		{
			get { return Id != null && Id.StartsWith("p_"); }
		}
		public bool IsSelf
		{
            // Matches only when Id equals "p_" followed by the logged-in user's Uid.
            get { return Id != null && Id.Equals("p_" + Singleton<UserModel>.Instance.Uid); }
		}
		public bool IsGodHead
		{
			get { return Id != null && Id.StartsWith("g_");}
		}
		
		#endregion

		/// <summary>
		/// Set once bar removal has been requested; nothing in this class resets it.
		/// </summary>
		private bool _hasDestoryUnit;
	}
}
