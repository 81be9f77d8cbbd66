using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// type decides whether unlock_lv is compared with the player level or a stage.
    /// </summary>
    public class UnlockSystemVO
    {
        public int id;            //	int	解锁ID，key	1、2、3等
        public int type;	           //  int	解锁类型,0无类型以等级解锁，1主功能以等级解锁，2副功能以关卡解锁	
        public int unlock_lv;	       //  int	解锁等级	
        public string system;      //  string	开启系统说明	
    }
}
