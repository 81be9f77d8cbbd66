/*
 * Gem stat row whose power property weights the stats with fixed integers.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
namespace Galletor.Hunter.Model.VO.Common
{
	public class GemVO
	{
		public int sub_type;
		public int type;
		public int sid;
		public int hp;
		public int mp;
		public int attack;
		public int armor;
		public int hit;
		public int dodge;
		public int crit;
		public int uncrit;
		public	int skill_id;
		/// <summary>
		/// Example: hp 100 and crit 2 give 100 + 2*25 = 150.
		/// </summary>
		public int power{
			get{
				int powerVal =  hp + mp + attack * 5 + armor * 5 + hit *20 +dodge * 20 + crit*25 + uncrit *25;
				return powerVal;
			}
		}
	}
}
