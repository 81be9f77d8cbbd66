/*
 * Plain data holder for one task definition, with its type, target, chained next task and rewards;
 * its public fields are set by name and hold no logic.
 */
using System;

namespace Galletor.Hunter.Model.VO.Common
{
    /*任务 vo*/
    public class TaskVO
    {
        public int id;//id
        public int type;//类型 1：成长2：日常3：普通4：特殊5：剧情
        public String name;//name
        public int subtype;//子类型
        public int value;//子类型对应的参数值
        public int level;//目标关卡
        public int diamond;//钻石奖励
        public int gold;//金币奖励
        public int exp;//经验奖励
        public String item;//物品奖励
        public int nextid;//下一个任务
        public int show_pace;//是否展示推向日程表
        public int prestige;//声望奖励
        public int smelting;//熔炼奖励
    }
}
