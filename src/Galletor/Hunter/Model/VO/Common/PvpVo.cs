/*
 * Plain PvP reward record. ranking is a string and is not parsed here.
 */
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    public class PvpVo
    {
        public int sid;              //序号
        public string ranking;       //排名
        public int prestige;         //关卡声望
        public int diamonds;         //钻石
        public int gold;             //金币
    }
}
