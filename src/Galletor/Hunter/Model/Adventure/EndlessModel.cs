using System;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// 无边炼狱: the floor reached, fights, sweeps and resets.
    /// </summary>
    public class EndlessModel : Singleton<EndlessModel>, IModel
    {
        public EndlessVO _endlessVO;
        public bool continueEndlessFight;//连续挑战

        /// <summary>
        /// The floor to fight now; null before the first reply and once every floor is cleared.
        /// </summary>
        public EndlessConfig CurConfig
        {
            get { return _endlessVO == null ? null : _endlessVO.Config; }
        }

        /// <summary>
        /// 请求主界面数据. isInBackground keeps the loading view away, for refreshes during
        /// auto-fight.
        /// </summary>
        public void RequestMain(Action callback, bool isInBackground = false)
        {
            HTTP.JsonAct("?act=Endless.main", null, (ret) =>
            {
                _endlessVO = ret.Data.GetType<EndlessVO>();
                // The badge shows while there is a floor left to fight.
                AdventureController.Instance.unlimitedBoss = CurConfig != null;
                callback();
            }, true, isInBackground);
        }

        /// <summary>
        /// 挑战当前层: the reply is the battle's log.
        /// </summary>
        public void RequestFight(Action<CombatLog> callback)
        {
            HTTP.JsonAct("?act=Endless.fight", null, (ret) =>
            {
                if (M6Main.Instance.mShowCombatLog) Debug.Log("ENDLESS_FIGHT！ " + ret.Data.ToJson());
                callback(ret.Data.GetType<CombatLog>());
            }, true, continueEndlessFight);
        }

        /// <summary>
        /// 重置: back to the first floor; the reply is the new state.
        /// </summary>
        public void RequestReset(Action callback)
        {
            HTTP.JsonAct("?act=Endless.reset", null, (ret) =>
            {
                _endlessVO = ret.Data.GetType<EndlessVO>();
                AdventureController.Instance.unlimitedBoss = CurConfig != null;
                callback();
            });
        }

        /// <summary>
        /// 扫荡: clears the floors already beaten once at a stroke and hands their rewards over.
        /// </summary>
        public void GetMopUp(Action callback)
        {
            HTTP.JsonAct("?act=Endless.mopup", null, (ret) =>
            {
                if (ret.data["award"] != null)
                {
                    TopMsgController.Instance.ShowSlide(ret.data["award"]);
                }
                if (ret.data["packageChange"] != null)
                {
                    PackageModel.Instance.ModifyPackage(ret.data["packageChange"].GetType<PackageChangeVO>());
                }
                callback();
            });
        }
    }
}
