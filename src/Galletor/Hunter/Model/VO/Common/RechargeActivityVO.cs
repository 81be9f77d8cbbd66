namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 充值活动VO
    /// </summary>
    public class RechargeActivityVO
    {
        /// <summary>
        /// cycle limits how many times the receive_num cycle can repeat.
        /// </summary>
        public int sid;                     // 序号
        public int type;                    //数据类型 1.累计充值，2.单笔充值，3.累计消费
        public int diamond_misc;            //需要钻石数
        public string item;                  //道具
        public int receive_num;             //领取次数
        /// <summary>
        /// limit_item is read elsewhere.
        /// </summary>
        public int limit_item;


        public int cycle;	                //领取循环次数


    }
}
