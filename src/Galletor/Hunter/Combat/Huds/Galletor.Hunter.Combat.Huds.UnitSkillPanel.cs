/*
 * Mirrors a unit's skill collection as UnitSkillIcon children. Setting Unit moves the Changed
 * subscription from the old unit to the new one and rebuilds icons for every skill it already has.
 * Later add and remove events keep the list in step.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galletor.Hunter.Combat.Huds
{
	using Galletor.Hunter.Combat.Entities;
	using Galletor.Hunter.Combat.Events;

	public class UnitSkillPanel : MonoBehaviour
	{
		protected void Awake()
		{
			this.mIconPrefab = Resources.Load<GameObject>("Prefabs/Huds/SkillIcon");
		}

		public Unit Unit
		{
			get
			{
				return this.mUnit;
			}
			set
			{
				if (this.mUnit == value) { return; }
				this.unhook(this.mUnit);
				this.hook(value);
				// init clears first, so switching units or setting null leaves no stale icons.
				this.init(value);
				this.mUnit = value;
			}
		}

		public void clear()
		{
			// Destroys from the front until the list is empty. Unity defers Destroy to the end of
			// the frame, so the objects linger briefly after the list is empty.
			while (this.mIcons.Count > 0)
			{
				Destroy(this.mIcons[0].gameObject);
				this.mIcons.RemoveAt(0);
			}
		}

		private void createSkillIcon(UnitSkill skill)
		{
			GameObject go = Instantiate(this.mIconPrefab);
			go.transform.SetParent(this.transform, false);
			UnitSkillIcon icon = go.AddComponent<UnitSkillIcon>();
			icon.Skill = skill;
            go.name = "SkillIcon_"+mIcons.Count;
			this.mIcons.Add(icon);
		}

		private void hook(Unit unit)
		{
			if (unit == null) { return; }
			unit.Skills.Changed += this.onUnitSkillChanged;
		}

		private void init(Unit unit)
		{
			this.clear();
			if (unit == null) { return; }
			foreach (var skill in unit.Skills.Items)
			{
				this.createSkillIcon(skill);
			}
		}

		private void onUnitSkillChanged(object sender, CollectionChangeEventArgs e)
		{
			var skill = (UnitSkill)e.Item;
			if (e.Method == CollectionChangeMethod.Add)
			{
				this.createSkillIcon(skill);
			}
			else if (e.Method == CollectionChangeMethod.Remove)
			{
				for (int i = 0; i < this.mIcons.Count; i++)
				{
					var icon = this.mIcons[i];
					// Only the first icon bound to this skill is removed.
					if (icon.Skill != skill) { continue; }
					this.mIcons.RemoveAt(i);
					Destroy(icon.gameObject);
					break;
				}
			}
		}

		private void unhook(Unit unit)
		{
			if (unit == null) { return; }
			unit.Skills.Changed -= this.onUnitSkillChanged;
		}

		private Unit mUnit;
		private GameObject mIconPrefab;
		private readonly List<UnitSkillIcon> mIcons = new List<UnitSkillIcon>();
	}
}
