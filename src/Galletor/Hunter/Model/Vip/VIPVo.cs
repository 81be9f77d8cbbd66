/*
 * Static row of privileges for one VIP level: recharge amounts, daily limits and sweep counts for
 * each dungeon.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using UnityEngine;
using LitJson;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.GameTime;

namespace Galletor.Hunter.Model.Vip
{
	public class VIPVo
	{
		public int vip;//VIP等级
		public int recharge; //充值数额
		public int RMB;       //等价RMB数额
		public int search_time; //寻路时间
		public int quick_fight_num;       //扫荡次数
		public string exp_add;//杀怪加成
		public int unlimited_quick_num;//水晶副本无限扫荡
		public int boss_quick_num;//日常boss无限击杀
		public int resign_num;//领取补偿次数
		public string open_slot_add;//（1=9格背包，2=18格背包，3=27格背包，4=36格背包，5=45格背包，6=54格背包）
		public int horn_num;       //每日领取喇叭
		public int vipsingle_boss_special_num;//vip单人boss（星球战场）可挑战次数
		public int vip_dungeon_1;//新手副本每日的扫荡次数
		public int vip_dungeon_6;//进阶副本每日的扫荡次数
		public int vip_dungeon_9;//长老副本每日的扫荡次数
		public int vip_dungeon_12;//圣域副本每日的扫荡次数
		public int Refresh_shop;//刷新次数
		public string gift;
		public string item;

		/// <summary>
		/// Total sweeps across the four dungeon fields; for example, 2, 3, 1 and 0 give 6.
		/// </summary>
		public int vip_dungeon
		{
			get{ return vip_dungeon_1 + vip_dungeon_6 + vip_dungeon_9 + vip_dungeon_12;}
		}

	}

}
