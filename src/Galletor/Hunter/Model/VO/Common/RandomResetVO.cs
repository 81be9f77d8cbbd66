using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
	/// <summary>
	/// 随机重铸
	/// </summary>
	public class RandomResetVO
	{
	    /// <summary>
	    /// Reforge cost for one quality and level pair.
	    /// </summary>
	    public int sid;               //序号
	    public int quality;           //品质
	    public int level;             //可洗炼等级
	    public int item_id;           // 道具id
	    public int item_num;          // 道具数量
	    public int gold;              // 金币
	}
}
