/*
 * Data records for guild manor scenes, manor teams and their members. The team and member types
 * both turn the numeric office into a localized title through LanguageSystem.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;

namespace Galletor.Hunter.Model.VO.Common
{
    public class SocietyManorVO
    {

        public int sid;
        public string name;                // 场景名字
        public string scene_id;            // 场景名字
        public int lv;                     // 场景等级
        public int rew_exp;                // 经验
        public int rew_gold;               // 金币
        public string rew_item;            // 物品
        public int x;                      // x坐标      
        public int y;                      // y坐标
    }

    public class SocietyManorTeamVO
    {
        /// <summary>
        /// Reads key "Lv" + (6 - office) in the "SocietyMember" section. Office 1 reads "Lv5" and
        /// office 5 reads "Lv1", so the order is inverted.
        /// </summary>
        public string officeString { get { return Singleton<LanguageSystem>.Instance.getText("SocietyMember", "Lv" + (6 - office)); } }

        public long teamId;     //房间Id
        public int sid;
        /// <summary>
        /// 对应军团Id 等于-1是没有军团不限制
        /// </summary>
        public int sociatyId;
        public int fightVal;    //战力
        public long teamLeader; // 房间领袖
        public string leaderName;
        public int[] members;   //成员
        public int haspasswd;   //是否有密码 0无 1有
        public int office;      // 领袖职位
        public int leaderlv;    //领袖等级
        public int score;       //积分
        public int rank;        //排名

        public ManorMemberVO[] memberList;
    }

    public class ManorMemberVO
    {
        public long uid;
        public string name;
        public int lv;
        public int viplv;
        public int fightVal;
        public int office;

        /// <summary>
        /// Uses the same mapping as SocietyManorTeamVO.officeString, so an office value gives the
        /// same title in both.
        /// </summary>
        public string officeString { get { return Singleton<LanguageSystem>.Instance.getText("SocietyMember", "Lv" + (6 - office)); } }
    }
}
