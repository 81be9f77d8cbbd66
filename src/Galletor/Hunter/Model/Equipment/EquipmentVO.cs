/*
 * Holds one piece of equipment and derives its combat power from the base stats that EquipVO.Parse
 * extracts from the item record, scaled by enhancement Level, plus gem power, refinement and the
 * random bonus attributes. It is built either from a bag entry (PackageInfoVO), which carries the
 * instance data, or from a bare item id and level, which leaves gems, reforge and bonus attributes
 * unset. The slot it fits is recomputed on every Part read, and sorting orders items by summed
 * base stats, highest first.
 */
using UnityEngine;

using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;
 
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Package;

namespace Galletor.Hunter.Model.Equipment
{
	public class EquipmentVO : System.IComparable<EquipmentVO>
	{
		public int ItemId;
		public int UserItemId;
		public string Name;
		public int Level;
		public int RequireLevel;
		public int Quality;
		public string Icon;
		public int[] gem;  //宝石
		public int reforge; //精炼度
		public attribute attribute; //强化属性值
		public attribute newattribute; //洗练属性值
		public attribute original;//原有属性
		public int currentPercentage;
		public int nextPercentage;

		private ItemVO _itemVO;
		private EquipVO _equipVO;

		/// <summary>
		/// Recomputed on each read rather than cached, so for rings the answer follows whatever
		/// EquipmentModel has equipped at that moment.
		/// </summary>
		public EquipmentPart Part
		{
			get
			{
				return GetEquipmentPart(_itemVO);
			}
		}

		/// <summary>
		/// Sums the power of each socketed gem from the static gem table; empty sockets (0) and ids
		/// missing from the table add nothing, and a null gem array gives 0.
		/// </summary>
		public int gemPower
		{
			get
			{
				int num = 0;
				if (gem != null)
				{
					for (int i = 0; i < gem.Length; i++)
					{
						if (gem[i] != 0)
						{
							GemVO gemById = StaticHttpData.Instance.GetGemBySid(gem[i]);
							if (gemById != null)
							{
								num += gemById.power;
							}
						}
					}
				}
				return num;
			}
		}
		/// <summary>
		/// 装备综合战力
		/// </summary>
		public int Power
		{
			// Each base stat grows by 3% of itself per Level, except mp at 0.3% and uncrit at 10%,
			// truncated per stat; e.g. attack 100 at Level 5 becomes 100 + 15 = 115 and
			// contributes 115 * 3.5 = 402.5. The weighted sum with gemPower and reforge * 10 is
			// truncated once, then the random bonus scaled by currentPercentage is added, e.g.
			// RandomAttribute 200 with currentPercentage 25 adds 250.
			get
			{
				Debug.Log(ItemId);
				int hUnit = _equipVO.hp + (int)(_equipVO.hp * Level * 0.03);
				int mUnit = _equipVO.mp + (int)(_equipVO.mp * Level * 0.003);
				int atkUnit = _equipVO.attack + (int)(_equipVO.attack * Level * 0.03);
				int armUnit = _equipVO.armor + (int)(_equipVO.armor * Level * 0.03);
				int hiUnit = _equipVO.hit + (int)(_equipVO.hit * Level * 0.03);
				int doUnit = _equipVO.dodge + (int)(_equipVO.dodge * Level * 0.03);
				int crUnit = _equipVO.crit + (int)(_equipVO.crit * Level * 0.03);
				int unCrUnit = _equipVO.uncrit + (int)(_equipVO.uncrit * Level * 0.1);

				int power = (int)(hUnit * 0.3 + mUnit * 0.3 + atkUnit * 3.5 + armUnit * 5 + hiUnit + doUnit * 8 + crUnit * 8 + unCrUnit +
	gemPower + reforge * 10);

				power += (int)(RandomAttribute * (1 + (currentPercentage*0.01)));
				return power;
			}
		}

		/// <summary>
		/// Same formula as Power, but the random bonus is scaled by nextPercentage instead of
		/// currentPercentage.
		/// </summary>
		public int NextPower
		{
			get
			{
				Debug.Log(ItemId);
				int hUnit = _equipVO.hp + (int)(_equipVO.hp * Level * 0.03);
				int mUnit = _equipVO.mp + (int)(_equipVO.mp * Level * 0.003);
				int atkUnit = _equipVO.attack + (int)(_equipVO.attack * Level * 0.03);
				int armUnit = _equipVO.armor + (int)(_equipVO.armor * Level * 0.03);
				int hiUnit = _equipVO.hit + (int)(_equipVO.hit * Level * 0.03);
				int doUnit = _equipVO.dodge + (int)(_equipVO.dodge * Level * 0.03);
				int crUnit = _equipVO.crit + (int)(_equipVO.crit * Level * 0.03);
				int unCrUnit = _equipVO.uncrit + (int)(_equipVO.uncrit * Level * 0.1);

				int power = (int)(hUnit * 0.3 + mUnit * 0.3 + atkUnit * 3.5 + armUnit * 5 + hiUnit + doUnit * 8 + crUnit * 8 + unCrUnit +
					gemPower + reforge * 10);

				power += (int)(RandomAttribute * (1 + (nextPercentage * 0.01)));
				return power;
			}
		}

		/// <summary>
		/// Unweighted, unscaled sum of the eight base stats; only CompareTo uses it, so sort order
		/// ignores Level, gems and bonuses.
		/// </summary>
		public int Attribute
		{
			get
			{
				int hUnit = _equipVO.hp;
				int mUnit = _equipVO.mp;
				int atkUnit = _equipVO.attack;
				int armUnit = _equipVO.armor;
				int hiUnit = _equipVO.hit;
				int doUnit = _equipVO.dodge;
				int crUnit = _equipVO.crit;
				int unCrUnit = _equipVO.uncrit;

				return hUnit + mUnit + atkUnit + armUnit + hiUnit + doUnit + crUnit + unCrUnit;
			}
		}

		/// <summary>
		/// Weighted sum of the enhancement attribute values using the same weights as Power, with
		/// no mp term; each missing stat counts as 0 and a null attribute yields 0.
		/// </summary>
		public double RandomAttribute
		{
			get
			{
				if (attribute != null)
				{
					int hp = 0;
					if (attribute.hp != null)
					{
						hp = attribute.hp.num;
					}
					int attack = 0;
					if (attribute.attack != null)
					{
						attack = attribute.attack.num;
					}
					int armor = 0;
					if (attribute.armor != null)
					{
						armor = attribute.armor.num;
					}
					int hit = 0;
					if (attribute.hit != null)
					{
						hit = attribute.hit.num;
					}
					int dodge = 0;
					if (attribute.dodge != null)
					{
						dodge = attribute.dodge.num;
					}
					int crit = 0;
					if (attribute.crit != null)
					{
						crit = attribute.crit.num;
					}
					int uncrit = 0;
					if (attribute.uncrit != null)
					{
						uncrit = attribute.uncrit.num;
					}
					return hp * 0.3 + attack * 3.5 + armor * 5 + hit + dodge * 8 + crit * 8 + uncrit;
				}
				return 0;
			}
		}

		/// <summary>
		/// Copies instance data from the bag entry; newattribute and original are not assigned
		/// here.
		/// </summary>
		public EquipmentVO (PackageInfoVO infoVO)
		{
			_itemVO = infoVO.ItemVO;
			_equipVO = EquipVO.Parse(_itemVO);

			ItemId = infoVO.itemId;
			UserItemId = infoVO.userItemId;
			Name = _itemVO.name;
			Level = infoVO.level;
			RequireLevel = _itemVO.level;
			Quality = _itemVO.quality;
			Icon = _itemVO.icon;
			gem=infoVO.gem;
			reforge=infoVO.reforge;
			attribute= infoVO.attribute;
			currentPercentage = infoVO.currentPercentage;
			nextPercentage = infoVO.nextPercentage;
		}




		/// <summary>
		/// Built from the static item table only: UserItemId, gem, reforge, attribute and both
		/// percentages stay at defaults, so Power reduces to the Level-scaled base stats.
		/// </summary>
		public EquipmentVO (int itemId, int level)
		{
			_itemVO = StaticHttpData.Instance.GetItem (itemId);
			_equipVO = EquipVO.Parse(_itemVO);
			ItemId = itemId;
			Name = _itemVO.name;
			Level = level;
			RequireLevel = _itemVO.level;
			Quality = _itemVO.quality;
			Icon = _itemVO.icon;
		}



		/// <summary>
		/// Maps the item's sub_type to a slot; 1, 2 and any unlisted value give weapon.
		/// </summary>
		public EquipmentPart GetEquipmentPart (ItemVO item)
		{
			EquipmentPart result;
			switch (item.sub_type)
			{

			case 1:

				result = EquipmentPart.weapon;
				break;
			case 2:

				result = EquipmentPart.weapon;
				break;
			case 3:
				result = EquipmentPart.helmet;
				break;
			case 4:

					result = EquipmentPart.clothe;
					break;
				

			case 5:
				result = EquipmentPart.pant;
				break;
			case 6:
				result = EquipmentPart.belt;
				break;
			case 7:
				result = EquipmentPart.shoe;
				break;
			// Rings go to the first empty ring slot, ring1 before ring2; with both filled, the
			// weaker one by Power is chosen, and equal power picks ring2. Without an
			// EquipmentModel instance ring1 is used.
			case 8:
					if(EquipmentModel.Instance == null){
						result = EquipmentPart.ring1;
					}else{
				EquipmentVO equipmentVO = EquipmentModel.Instance.EquipmentByPart (EquipmentPart.ring1);
				EquipmentVO equipmentVO2 = EquipmentModel.Instance.EquipmentByPart (EquipmentPart.ring2);
				if (equipmentVO == null) {
					result = EquipmentPart.ring1;
				} else if (equipmentVO2 == null) {
					result = EquipmentPart.ring2;
				} else if (equipmentVO != null && equipmentVO2 != null) {
					result = ((equipmentVO.Power < equipmentVO2.Power) ? EquipmentPart.ring1 : EquipmentPart.ring2);
				} else {
					result = EquipmentPart.ring1;
				}
				break;
					}
					break;
			case 9:
				result = EquipmentPart.necklace;
				break;
			case 10:
				result = EquipmentPart.jade;
				break;
			default:
				result = EquipmentPart.weapon;
				break;
			}
			return result;
		}

		/// <summary>
		/// Subtracts this from other, so a sorted list runs from highest Attribute to lowest; e.g.
		/// this 50 and other 80 gives 30, placing this after other.
		/// </summary>
		public int CompareTo (EquipmentVO other)
		{
			return other.Attribute - this.Attribute;
		}
	}
}
