/*
 * Holds one inventory entry's server fields and looks up its static item definition on demand,
 * caching the result. The equipment view is built fresh from the entry's own fields. The star,
 * percentage and attribute fields are plain data with no logic here.
 */
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Package
{
    public class PackageInfoVO
    {
        public int userItemId;
        public int star;
        public int itemId;
        public int level;
        public long num;
        public long et;
        public int[] gem;
        public int reforge;

        private Model.VO.Common.ItemVO _itemVO;
        public Model.VO.Common.ItemVO ItemVO
        {
            get
            {
                // The cached definition is fetched again when none is held yet or when itemId has
                // changed since the last lookup, so reassigning itemId never returns a stale
                // definition.
                if (this._itemVO == null || this._itemVO.itemId != this.itemId)
                    this._itemVO = StaticHttpData.Instance.GetItem(this.itemId);
                return this._itemVO;
            }
        }

        public EquipmentVO EquipmentVO
        {
            get
            {
                // A new EquipmentVO is built from this entry on every access; nothing is cached.
                return new EquipmentVO(this);
            }
        }

        public PackageInfoVO()
        {

        }

        public override string ToString()
        {
            return string.Format("userItemId:{0}, itemId:{1}, level{2}, num{3}", userItemId, itemId, level, num);
        }

        public attribute attribute;

        public attribute original;

        public attribute newAttribute;

        public int currentStar;

        public int currentPercentage;

        public int nextPercentage;

        public int maxStar;
    }
}
