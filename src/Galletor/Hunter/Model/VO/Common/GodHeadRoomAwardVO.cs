/*
 * Per-level award row with good, exp and meta amounts.
 */
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
	public class GodHeadRoomAwardVO
	{
		public int lv;
		public int good;
		public int exp;
		public int meta;
	}
}
