/*
 * Plain record of one equipment advance step: source and next equipment, required level, item
 * costs and chance.
 */
using Galletor.Hunter.Framework.Common;
using LitJson;

namespace Galletor.Hunter.Model.VO.Common
{
	public class AdvanceVO
	{
		public int equip_id;
		public int next_id;
		public int intensify_lv;
		public int item_id;
		public int item_num;
		public int cop_num;
		public int chance;
	}
}
