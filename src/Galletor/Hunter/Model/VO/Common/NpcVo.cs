using UnityEngine;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// hp and attack are long because boss values can pass the int range.
    /// </summary>
    public class NpcVO
    {
        public int npc_id;               //id
        public int lv;              //NPC等级
        public string name;          // NPC名
        public string model;         // NPC avatar id

        public string icon;          // NPC icon
        public string title;         // NPC头衔名称
        /// <summary>
        /// skill1 to skill4 are skill ids, and cdrop is an encoded drop list.
        /// </summary>
        public int type;       // 怪物类型
        public int type2;      // 怪物类型2
        public int exp;              // 经验
        public int gold;             // 金币
        public long hp;              // 生命值
        public int mp;               // 初始蓝
        public long attack;          // 初始攻击力
        public int armor;            // 初始防御
        public int hit;              // 命中  
        public int dodge;            // 闪避
        public int crit;             // 暴击
        public int uncrit;           // 韧性
        public int skill1;           // 技能begin
        public int skill2;           // 技能
        public int skill3;           // 技能
        public int skill4;           // 技能
        public string cdrop;         // 随机掉落
        public int talk;             // npc话

        /// <summary>
        /// id
        /// </summary>
        public int npcId
        {
            get { return npc_id; }
        }
    }
}
