/*
 * Plain quest record: accept level, type, parameter and target value, and diamond, gold, exp and
 * item rewards.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller;

namespace Galletor.Hunter.Model.VO.Common
{
    public class QuestVO
    {
        public int id;                    // 任务id
        public int next_id;               // 前置任务的id，0则表示任务开启，
        public string name;               // 任务名称
        public int level;                 // 任务等级接受条件
        public int type;                  // 类型
        /// <summary>
        /// parameter and item are raw strings. This class does no parsing of them.
        /// </summary>
        public string parameter;          // 参数
        public int value;                 // 值
        public int diamond;               // 钻石奖励
        public int gold;                  // 金币奖励
        public int exp;                   // 经验奖励
        public string item;               // 道具奖励
    }
}
