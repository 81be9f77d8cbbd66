/*
 * Plain guild level record with a contribution threshold, gold capacity and four donation exchange
 * counts. It has no logic.
 */
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    public class GulidVO
    {
        public int sid;              // 序号
        public int level;            // 军团等级
        public int contribution;     // 升至本等级所需贡献
        public double gold;          // 可容纳金币数
        public int num_39001;        // 捐赠1道具兑换数
        public int num_39002;        // 捐赠2道具兑换数
        public int num_39003;        // 捐赠3道具兑换数
        public int num_39004;        // 捐赠4道具兑换数
        public string desc;          // 升级描述
    }
}
