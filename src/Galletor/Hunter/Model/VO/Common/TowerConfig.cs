using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
	/// <summary>
	/// 试炼
	/// </summary>
	public class TowerConfig
	{
	    public int id;               // 序号
	    public int pre_id;           // 前序号                  
	    public int next_id;          // 后序号
	    public int level;            // 等级
	    public int npc_id;           // 怪物ID
	    /// <summary>
	    /// long, since boss damage can pass the int range.
	    /// </summary>
	    public long damage_desc;     // 终止战斗怪物伤血量基数
	    public string item;          // 道具
	    public int gold;             // 金币
	    public int diamond;          // 钻石
	    public long exp;             // 经验值
	}
}
