namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 排行活动环节
    /// </summary>
    public class RankActiveVO
    {
        /// <summary>
        /// Each ranking and item pair is an encoded bracket and its reward for that band.
        /// </summary>
        public int sid;                    // 序号
        public int type;                   // 类型
        public string ranking_1;           // 1-10排名
        public string item_1;              // 1-10排名奖励
        public string ranking_2;           // 11-20排名
        public string item_2;              // 11-20排名奖励
        public string ranking_3;           // 21-100排名
        public string item_3;              // 21-100排名奖励
        public int open_server_day;        // 开服第几天限制
    }    
	
}
