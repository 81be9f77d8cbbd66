using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Model.VO.User
{
    /// <summary>
    /// Player state synced from the server. uid is a string here.
    /// </summary>
    public class UserVO
    {
        public string uid;      //用户ID
        public string name;         //用户名
        public int lv;              //玩家等级
        public long exp;           //玩家经验
        /// <summary>
        /// Career codes 107, 108 and 109 as noted.
        /// </summary>
        public int career;          //玩家职业！￥！格斗家:107,预言者:108,战斗魔:109
        public int hp;				// 生命值		
        public int mp;				// 初始蓝		
        public int attack;			// 初始攻击力		
        public int armor;			// 初始防御		
        public int hit;				// 命中   		
        public int dodge;			// 闪避 		
        public int crit;			// 暴击 		
        public int uncrit;			// 韧性
        public int[] skills;  //技能列表!
        public double spoints;      //技能点
        public int spoints_ct;      //免费技能点发放次数 (在线40分钟发20)
        public long gold;		   //金币
        public int viplv;           // 得到更多
        public long diamond;       //钻石
        public int likewise;//正在使用化身时装
        public int likewiseCurrent;//当前化身时装
        public int mount;//正在使用坐骑
        public int mountCurrent;//当前坐骑
        public int eternal;//永恒时装
        public int eternalCurrent;//当前永恒时装
        public int holyAttack;//当前高贵攻击力
        public int holyArmor;//当前高贵防御
        public int regct;           //注册进度
        public int credit;          //社交值 货币
        public long smelting;      //熔炼值
        /// <summary>
        /// 军团Id
        /// </summary>
        public long sociatyId;
        /// <summary>
        /// 军团名称
        /// </summary>
        public string sociatyName;
        /// <summary>
        /// 军团贡献
        /// </summary>
        public int contribution;
        /// <summary>
        /// 军团总贡献
        /// </summary>
        public int totalContribution;//军团总贡献
        public int sign;//宣言
        public int sex;//性别

        /// <summary>
        /// 房间ID
        /// </summary>
        public long teamId;

        /// <summary>
        /// 邮件数量
        /// </summary>
        public int mailNum;

        /// <summary>
        /// 任务及章节
        /// </summary>
        public int currStage;

        public int newHand;//是否完成了新手引导
        public int vipPoint;
        public int joinTime;
        public int continueDays;//连续登录天数
        public int currTitle;//当前称号
        public int recharge;//当天充值钻石
        public int likewiseEvil;//化身时装碎片数
        public int eternalEvil;//永恒时装碎片数
        public int mountEvil;//坐骑碎片数
        public int likewisePlough;//化身时装 开垦ID
        public int eternalPlough;//永恒 开垦ID
        public int mountPlough;//坐骑 开垦ID
        public int EquipUpGift;
        public int likewiseGift;//化身制作礼包
        public int eternalGift;//永恒制作礼包
        public int mountGift;//坐骑制作礼包
        public int diamondGift;//钻石礼包
        public int dragonGift;//龙鳞礼包
        /// <summary>
        /// A string, as in WorshipVO.
        /// </summary>
        public string reincarnation; //总转生次数
        public double totalRechargeDollar;
        public int totalConsumeDiamond;
        public int activeDay;
        public int guide;//引导那个系统
        /// <summary>
        /// 本地保存的月卡 ID
        /// </summary>
        public string buyNumberStr;

        /// <summary>
        /// 抢红包附加buff
        /// </summary>
        public int roomDouble;

        /// <summary>
        /// Base stat weights plus the fight_score of each known skill. skills must not be null or
        /// the loop throws.
        /// </summary>
        public int MilitaryPower
        {
            get
            {
                int skillFightScore = 0;
                foreach (int skill in skills)
                {
                    SkillVO skillVo = Singleton<StaticHttpData>.Instance.GetSkill(skill);
                    // Unknown skill ids and scores of zero or less add nothing.
                    if (skillVo != null && skillVo.fight_score > 0)
                    {
                        skillFightScore += skillVo.fight_score;
                    }

                }

                double militaryPower = hp * 0.3f + mp * 0.3f + attack * 3.5f + armor * 5 + hit + dodge * 8 + crit * 8 + uncrit + skillFightScore;
                return (int)militaryPower;
            }

        }

    }

}
