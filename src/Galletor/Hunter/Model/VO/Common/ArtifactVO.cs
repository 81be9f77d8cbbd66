/*
 * Static row for one artifact level, with costs, a progress range and stat bonuses, plus a combat
 * power derived from those stats.
 */
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
	public class ArtifactVO
	{
		public	int sid;
		public	int type; //武魂类型（1=长辈武魂，2=宝器武魂）
		public int next_id;
		public	int level;
		public	string name;
		public	int	model;
		public	string title;
		public	int	diamond;
		public	int schedule_min;
		public	int schedule_max;
		public	int chance;
		public	int	item_id;
		public	int	item2_id;
		public	int	item_num;
		public	int	cop_num;
		public	int	hp;
		public	int	mp;
		public	int	attack;
		public	int	armor;
		public	int	hit;
		public	int	dodge;
		public	int	crit;
		public	int	uncrit;
		public	int	plough_id;
		public	int	plough_num;
		public	int	evil_num;
		public	int skill_id;

		/// <summary>
		/// Weighted stat sum truncated toward zero; for example, hp 100 and attack 10 give 30 + 35
		/// = 65.
		/// </summary>
		public int MilitaryPower{
			get{
				double hpp = this.hp * 0.3f
					+this.mp * 0.3f
					+this.attack * 3.5f
					+this.armor * 5
					+this.hit * 1
					+this.dodge *8
					+this.crit * 8
					+this.uncrit * 1;
					
				return (int)hpp;
			}
		}

	}
}
