/*
 * Score row per type and sub-type, holding five values named s, a, b, c and d.
 */
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
	public class DevelopScoreVO
	{
		public int sid;
		public int type;
		public int sub_type;
		public int s;
		public int a;
		public int b;
		public int c;
		public int d;
	}
}
