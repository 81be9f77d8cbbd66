using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
	/// <summary>
	/// 英雄升级用经验
	/// </summary>
	public class RoleExpVO
	{
	    /// <summary>
	    /// exp is a double so high-level thresholds can exceed the int range.
	    /// </summary>
	    public int lv;            //等级
	    public double exp;          //需要经验
	}
}
