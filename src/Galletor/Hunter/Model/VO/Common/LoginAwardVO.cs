using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// status is filled in at runtime from the server, not taken from the config.
    /// </summary>
    public class LoginAwardVO
    {
        public int sid;                // 序号
        public int type;               // 1天 2累计
        public int date;               // 累计排序
        public string item;            // 道具奖励
        public int gold;               // 金币奖励
        public int diamond;            // 钻石奖励
        public int exp;                // 经验奖励
        public string desc;
        public int status;          // 0可领取 1已领取  2 不可领取
    }
}
