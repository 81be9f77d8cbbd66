/*
 * Plain map stage record: entry level, monster, scene id, next stage id, and diamond cost to open
 * directly.
 */
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    public class SenceVO
    {
        public int sid;                    // 序号
        public string name;                // 地图名字
        public int level_in;               // 进入地图等级
        public string desc;                // 地图简介
        public int npc_id;                 // 对应怪物
        public string scene_id;            // 场景ID
        public int next_id;                // 下一个关卡
        public int use_diamond;            // 直接开启需要钻石数
    }
}
