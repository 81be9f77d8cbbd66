namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 指金术: one row per purchase of the day, id 1 for the first. The gold given is player level
    /// × gold × coefficient.
    /// </summary>
    public class GoldPointingVO
    {
        public int id;                     // 第几次
        public int need;                   // 钻石花费, 0 免费
        public int gold;                   // 每级金币
        public int coefficient;            // 倍数
    }
}
