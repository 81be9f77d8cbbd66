using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// 试炼之塔: the floor the player may challenge and the floors fetched so far.
    /// </summary>
    public class TowerModel : Singleton<TowerModel>, IModel
    {
        private readonly Dictionary<int, TowerVO> _towers = new Dictionary<int, TowerVO>();

        /// <summary>
        /// The floor to challenge next; 0 before the first reply.
        /// </summary>
        public int CurTowerId { get; private set; }

        public TowerVO CurTowerVO
        {
            get { return GetTowerVO(CurTowerId); }
        }

        /// <summary>
        /// A floor already fetched, or null.
        /// </summary>
        public TowerVO GetTowerVO(int towerId)
        {
            TowerVO towerVO;
            return _towers.TryGetValue(towerId, out towerVO) ? towerVO : null;
        }

        /// <summary>
        /// 请求主界面数据: the current floor, or the floor towerId when one is given.
        /// </summary>
        public void RequestMain(Action callback, int towerId = 0)
        {
            WWWForm form = null;
            if (towerId > 0)
            {
                form = new WWWForm();
                form.AddField("towerId", towerId);
            }
            HTTP.JsonAct("?act=Tower.main", form, (ret) =>
            {
                CurTowerId = (int)ret.data["curTowerId"];
                TowerVO towerVO = ret.data["tower"].GetType<TowerVO>();
                _towers[towerVO.id] = towerVO;
                // The badge shows while the current floor is within the player's level.
                TowerVO cur = CurTowerVO;
                AdventureController.Instance.tower = cur != null && cur.TowerConfig.level <= Singleton<UserModel>.Instance.Level;
                callback();
            });
        }

        /// <summary>
        /// 挑战当前层. The reply's ranking replaces the current floor's; the floor itself moves on
        /// with the next RequestMain.
        /// </summary>
        public void RequestFight(Action<TowerFightVO> callback)
        {
            HTTP.JsonAct("?act=Tower.fight", null, (ret) =>
            {
                if (M6Main.Instance.mShowCombatLog) Debug.Log("TOWER_FIGHT！ " + ret.Data.ToJson());
                TowerFightVO fightVO = ret.Data.GetType<TowerFightVO>();
                TowerVO cur = CurTowerVO;
                if (cur != null && fightVO.list != null)
                {
                    cur.list = fightVO.list;
                }
                callback(fightVO);
            });
        }
    }
}
