/*
 * Mirrors a unit's buff collection as icon children. Setting Unit detaches from the old unit's
 * Changed event and attaches to the new one. Add events create an icon bound to the buff, and
 * remove events destroy the first icon holding that buff.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galletor.Hunter.Combat.Huds
{
	using Galletor.Hunter.Combat.Entities;
	using Galletor.Hunter.Combat.Events;
	using Galletor.Hunter.Util;

	public class UnitBuffPanel : MonoBehaviour
	{
		protected void Awake()
		{
			this.mIconPrefab = Resources.Load<GameObject>("Prefabs/Huds/BuffIcon");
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
				// Null clears the icons; a non-null unit is cleared inside hook, and only buffs
				// added after hooking get icons.
				if (value == null) { this.clear(); }
				else { this.hook(value); }
				this.mUnit = value;
			}
		}

		private void clear()
		{
			DisplayUtils.DestoryAllChildren(this.transform);
			this.mIcons.Clear();
		}

		private void hook(Unit unit)
		{
			this.clear();
			unit.Buffs.Changed += this.onUnitBuffChanged;
		}

		private void onUnitBuffChanged(object sender, CollectionChangeEventArgs e)
		{
			var buff = (UnitBuff)e.Item;
			if (e.Method == CollectionChangeMethod.Add)
			{
				GameObject go = Instantiate(this.mIconPrefab);
				go.transform.SetParent(this.transform, false);
				UnitBuffIcon icon = go.AddComponent<UnitBuffIcon>();
				icon.Buff = buff;
				// Names use the count before adding, so they run BuffIcon_0, BuffIcon_1 and so on,
				// and can repeat after removals.
				go.name = "BuffIcon_" + mIcons.Count;

				this.mIcons.Add(icon);
			}
			else if (e.Method == CollectionChangeMethod.Remove)
			{
				for (int i = 0; i < this.mIcons.Count; i++)
				{
					var icon = this.mIcons[i];
					if (icon.Buff != buff) { continue; }
					this.mIcons.RemoveAt(i);
					Destroy(icon.gameObject);
					break;
				}
			}
		}

		private void unhook(Unit unit)
		{
			if (unit == null) { return; }
			unit.Buffs.Changed -= this.onUnitBuffChanged;
		}

		private Unit mUnit;

		private GameObject mIconPrefab;

		private readonly List<UnitBuffIcon> mIcons = new List<UnitBuffIcon>();
	}
}
