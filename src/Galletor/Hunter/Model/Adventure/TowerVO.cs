using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// One floor of the tower: its id in the tower table and its damage ranking.
    /// </summary>
    public class TowerVO
    {
        public int id;
        public TowerRankVO[] list;

        public TowerConfig TowerConfig
        {
            get { return StaticHttpData.Instance.GetTower(id); }
        }
    }
}
