/*
 * Plain record for an activity reward row: id, ranking, type, level and item.
 */
using Galletor.Hunter.Framework.Common;
using LitJson;

namespace Galletor.Hunter.Model.VO.Common
{
	public class ActivityRewardVO
	{
		public	int sid;			
		public	string ranking;
		public	int	type;
		public	string lv;
		public string item_id;
	}
}
