/*
 * Shop entry row: item, purchase limit, price, gulid_lv requirement, discount, refresh and
 * is_chip.
 */
using Galletor.Hunter.Framework.Common;
using LitJson;

namespace Galletor.Hunter.Model.VO.Common
{
	public class ExcShopVO
	{
		public	int	id;		
		public	int	type;
		public	int	item_id;
		public	int	limit_num;
		public int price;
		public int gulid_lv;
		public int discount;
		public int refresh;
		public int is_chip;
	}
}
