/*
 * Drives the reincarnation screen: Show fills the view and sets the HUD, and two buttons send
 * server requests. The reincarnate button chains a reincarnation call with a fetch of the new
 * state, then picks the tier config from the count held in UserModel and reopens the view with it.
 * The add button sends its request and refreshes the power info, and sends it again after each
 * reply while the GM flag is on.
 */
using System;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Attribute;

namespace Galletor.Hunter.Controller.Attribute
{
    public class ReincarnationController : BasicSceneController<ReincarnationView>
    {

        public bool IsAutoAdvance { get; private set; }

        public static ReincarnationController Instance
        {
            get { return mInstance; }
        }

        private static readonly ReincarnationController mInstance = new ReincarnationController();

        /// <summary>
        /// The HUD shows both the player bar and the bottom bar; the two flags are combined with
        /// bitwise or.
        /// </summary>
        public void Show(ReincarnationVo rein, UserVO data)
        {
            View.ShowView(rein, data);
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
        }

        /// <summary>
        /// Rebinds the specified view.
        /// </summary>
        /// <param name="view">View.</param>
        protected override void OnBind(ReincarnationView view)
        {
            base.OnBind(view);
            View.ReincarnBtn.onClick.AddListener(ReinTurnBtn);
            view.AddReincarnBtn.onClick.AddListener(AddReinBtn);
        }

        /// <summary>
        /// Two requests in sequence: the fetch is sent only from the first request's success
        /// callback, so the view is rebuilt from data read after reincarnation.
        /// </summary>
        private void ReinTurnBtn()
        {
            Debug.Log("有绑定兑换码");
            HTTP.JsonAct("?act=User.reincarnation", null,
                     ret =>
                     {
                         Debug.Log("转身的数据返回" + ret.data.ToJson());
                         HTTP.JsonAct("?act=User.getReincarnation", null,
                                (ret1) =>
                                {
                                    UserVO rein = ret1.data["reincarnation"].GetType<UserVO>();
                                    // The count is the first '_'-separated part of UserModel's
                                    // Reincarnation string; null, empty or 0 opens the view on
                                    // tier 1. Example: "2_..." shows a tip with 2, the tier 2
                                    // level and the tier 3 level, then opens tier 3; if tier 3 has
                                    // no config, 200 is shown in place of its level and Show
                                    // receives that null config.
                                    if (Singleton<UserModel>.Instance.Reincarnation != null && Singleton<UserModel>.Instance.Reincarnation != string.Empty && int.Parse(Singleton<UserModel>.Instance.Reincarnation.Split('_')[0]) != 0)
                                    {
                                        string[] strA = Singleton<UserModel>.Instance.Reincarnation.Split('_');
                                        string str = string.Empty;
                                        if (StaticHttpData.Instance.GetReincarnation(int.Parse(strA[0]) + 1) != null)
                                            str = string.Format(LanguageSystem.Instance.getText("ReincarnationView", "cgzs"), int.Parse(strA[0]), StaticHttpData.Instance.GetReincarnation(int.Parse(strA[0])).level, StaticHttpData.Instance.GetReincarnation(int.Parse(strA[0]) + 1).level);
                                        else
                                            str = string.Format(LanguageSystem.Instance.getText("ReincarnationView", "cgzs"), int.Parse(strA[0]), StaticHttpData.Instance.GetReincarnation(int.Parse(strA[0])).level, 200);
                                        DialogSystem.Instance.ShowTipsDialog(str);
                                        Instance.Show(StaticHttpData.Instance.GetReincarnation(int.Parse(strA[0]) + 1), rein);
                                    }
                                    else
                                    {
                                        Instance.Show(StaticHttpData.Instance.GetReincarnation(1), rein);
                                    }

                                });
                     });
        }

        private void AddReinBtn()
        {
            Debug.Log("有绑定兑换码");
            HTTP.JsonAct("?act=User.addReincarnation", null,
                     ret =>
                     {
                         // While M6Main.Instance.GM is true, each reply sends the same request
                         // again, so in that mode it keeps repeating for as long as the flag stays
                         // set and replies arrive; power info refreshes after every reply.
                         if (M6Main.Instance.GM)
                         {
                             AddReinBtn();
                         }
                         View.ShowPowerInfo();
                     });
            Debug.Log("有绑定兑换码");
        }
    }
}
