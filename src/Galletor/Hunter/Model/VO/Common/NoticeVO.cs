/*
 * Plain notice record holding an id, a type and text.
 */
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    public class NoticeVO
    {
        public int id;
        public int type;
        public string desc;
    }
}
