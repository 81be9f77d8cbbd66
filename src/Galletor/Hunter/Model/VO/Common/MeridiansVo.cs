/*
 * Plain meridian record. acupoint_id and attribute are kept as unparsed strings.
 */
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    public class MeridiansVO
    {
        public int sid;
        public int next_id;
        public string name;
        public string acupoint_id;
        public string attribute;
    }
}
