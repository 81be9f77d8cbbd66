/*
 * Plain artifact ranking event record. Start and end times are kept as strings.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 神器排行
    /// </summary>
    public class HdArtifactLvVo
    {
        public int type;
        public int lv;
        public string start_time;
        public string end_time;
        public string desc;
    }
}
