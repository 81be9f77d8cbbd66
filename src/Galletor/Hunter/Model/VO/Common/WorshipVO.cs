/*
 * Plain worship ranking entry for one player: identity, guild, levels, worship count, worn
 * appearance ids, score, and god-head level and star.
 */
using Galletor.Hunter.Framework.Language;


namespace Galletor.Hunter.Model.VO.Common
{
    public class WorshipVO
    {
        public long uid;
        public string name;
        public string sociatyName;
        public int lv;
        public int viplv;
        public uint worship;
        public int eternal;  //永恒时装
        public int mount; //坐骑
        public int likewise;//化身时装
        public long score;
        public int godheadLv;
        public uint godheadStar;
        public string reincarnation;
        public int ini_id;
    }
}
