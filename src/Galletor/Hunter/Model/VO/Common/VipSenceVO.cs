/*
 * Plain VIP map record: VIP level gate, scene names, monster and drop ids as strings, and a daily
 * entry limit.
 */
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    public class VipSenceVO
    {
        public int sid;               // 序号
        public int vip_lv;            // VIP等级限制
        public string name;           // 地图名
        public string scene_icon;     // 场景图片
        public string scene_id;       // sceneXML名称
        public string npc_id;         // 怪物ID
        public int limit_num;         // 每天可进入次数
        public string drop_id;        // 掉落id
    }
}
