/*
 * Chest row that pairs an item string with a type and a chance.
 */
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
	public class DestinyChestVO
	{
		public int sid;
		public int type;
		public string item;
		public int chance;
	}
}
