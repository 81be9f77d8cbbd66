using System.Collections.Generic;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Society;
using Galletor.Hunter.View.WorldMap;

namespace Galletor.Hunter.Controller.CombatUI
{
    /// <summary>
    /// 世界地图Controller: the cities of the map, ten to a group, owned up to the stage the
    /// player is fighting now.
    /// </summary>
    public class WorldMapController : BasicSceneController<WorldMapView>
    {
        private static readonly WorldMapController mInstance = new WorldMapController();

        public static WorldMapController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// The stage being fought now: lower sids are owned, higher ones not yet.
        /// </summary>
        public int StatgId
        {
            get { return UserModel.Instance.CurrentStage; }
        }

        /// <summary>
        /// Group n holds the stages n * 10 + 1 to n * 10 + 10; a slot whose stage has no static
        /// data is hidden.
        /// </summary>
        public override void Show()
        {
            base.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom);
            foreach (WorldMapGroup group in View.GetComponentsInChildren<WorldMapGroup>(true))
            {
                List<int> senceIds = new List<int>();
                for (int i = 1; i <= WorldMapItem.ITEM_MAX; i++)
                {
                    int sid = group.mGroupId * WorldMapItem.ITEM_MAX + i;
                    if (StaticHttpData.Instance.GetSence(sid) != null)
                    {
                        senceIds.Add(sid);
                    }
                }
                group.Refresh(senceIds);
            }
            View.OnRefreshOfSeverData();
        }

        /// <summary>
        /// The award of the city under attack, from its monster: money is the gold and goods the
        /// experience one win gives. Both stay as they were when the stage has no data.
        /// </summary>
        public void GetAward(ref long money, ref long goods)
        {
            SenceVO sence = StaticHttpData.Instance.GetSence(StatgId);
            if (sence == null)
            {
                return;
            }
            NpcVO npc = StaticHttpData.Instance.GetNpc(sence.npc_id);
            if (npc == null)
            {
                return;
            }
            money = npc.gold;
            goods = npc.exp;
        }
    }
}
