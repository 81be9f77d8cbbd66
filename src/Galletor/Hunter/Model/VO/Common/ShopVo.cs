/*
 * Holds shop usage counts and cooldowns, plus raw mall data as JsonData.
 */
using LitJson;

namespace Galletor.Hunter.Model.VO.Common
{
    public class ShopVo
    {
        public int limitTimes;
        public int usedTimes;
        public int cdTime;
        public int cd;
        public JsonData mallInfo;
    }
}
