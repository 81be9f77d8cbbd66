/*
 * Equipment stat row linked to its item. ItemVO loads the item from StaticHttpData on first read
 * and caches it. Parse fetches the row for an ItemVO and presets that cache with the given item,
 * returning null when no row exists.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.VO.Common
{
	public class EquipVO
	{
		public int item_id;
		public int hp;
		public int mp;
		public int attack;
		public int armor;
		public int hit;
		public int dodge;
		public int crit;
		public int uncrit;

		private ItemVO _itemVO;

		public int Id
		{
			get
			{
				return this.item_id;
			}
		}

		public ItemVO ItemVO
		{
			get
			{
				return this._itemVO ?? (this._itemVO = StaticHttpData.Instance.GetItem (this.item_id));
			}
		}

		public static EquipVO Parse(ItemVO itemVO){
			EquipVO eq =  StaticHttpData.Instance.GetEquip (itemVO.itemId);
			if (eq != null) {
				eq._itemVO = itemVO;
			}
			return eq;
		}
	}
}
