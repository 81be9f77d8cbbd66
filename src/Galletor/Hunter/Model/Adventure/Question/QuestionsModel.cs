/*
 * Drives the timed quiz activity. RequestMain fetches the round's main data; its setter schedules
 * an alarm that prompts the player when the round starts, and the first arrival registers the
 * model for per-frame ticks. While the round window is open, Tick polls the server at most once a
 * second for the current question, either when none is known yet or once the current one's answer
 * time has passed. Each reply updates rank and score on the main data and is recorded into a
 * Questioning for that round, rebuilt whenever the round's start time changes. ChangedEvent
 * notifies listeners after each fetch or alarm.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure.Question
{
    /// <summary>
    /// 答题系统的数据模块
    /// </summary>
    public class QuestionsModel : Singleton<QuestionsModel>, IModel, ITick
    {
        //游戏状态
        /// <summary>
        /// 状态改变事件
        /// </summary>
        public event Action ChangedEvent;
        /// <summary>
        /// Per-round state: null until the first question fetch, and replaced when the main data's
        /// st changes.
        /// </summary>
        public Questioning Questioning { get; private set; }
        //数据
        private QuestionsVO _questionsVO;
        /// <summary>
        /// Server time in milliseconds of the last question request, used by Tick to throttle
        /// polling.
        /// </summary>
        private long _lastRequest;
        /// <summary>
        /// 主界面数据
        /// </summary>
        public QuestionsVO QuestionsVO
        {
            get { return _questionsVO; }
            set
            {
                _questionsVO = value;
                // The alarm is registered only when the round is not already open and the player's
                // level reaches the unlock level. If data arrives while the round is under way, no
                // prompt is scheduled.
                if (!IsOpen && Singleton<Model.User.UserModel>.Instance.Level >= Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Questions).unlock_lv)
                {
                    RegisterAlarm();
                }
            }
        }
        private void RegisterAlarm()
        {
            // The alarm fires at st converted from seconds to milliseconds. When it fires the
            // level is checked again, before ChangedEvent is raised and the prompt is shown; the
            // prompt's confirm button opens the quiz view.
            Alarm alarm = new Alarm(_questionsVO.st * 1000L, () =>
            {
                if (Singleton<Model.User.UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Questions).unlock_lv) return;

                #region 如果直接在战斗中中断（主动结束战斗不会有这个问题），有时答题系统会一直被隐藏
                //不放在Tick中否则还没战斗完成就会弹出窗口影响困难。
                if (ChangedEvent != null)
                    ChangedEvent();
                #endregion

                DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getText("QuestionsModel", "qfdtkq"), Singleton<LanguageSystem>.Instance.getText("QuestionsModel", "dtkq"),
                                                       () => AdventureController.Instance.Show(ModuleEnum.Questions));

            });
            TimeManager.Instance.RegisterAlarm(alarm);
        }
        /// <summary>
        /// 是否开启了答题模块(活动时间内)
        /// </summary>
        public bool IsOpen
        {
            get
            {
                int now = TimeManager.NowServer;
                // Half-open window: open from st inclusive up to et exclusive, in server seconds.
                // Closed while the main data has not arrived yet.
                if (_questionsVO == null) return false;
                return _questionsVO.st <= now && _questionsVO.et > now;
            }
        }

        /// <summary>
        /// 请求数据主界面数据
        /// </summary>
        public void RequestMain(Action callback)
        {
            HTTP.JsonAct("?act=Questions.main", null, (ret) =>
            {
                var resp = ret.Data.GetType<QuestionsVO>();
                // The same event (same st) is ignored, so repeated main requests neither
                // re-register the alarm nor take the new data; the callback runs either way.
                if (this.QuestionsVO != null && this.QuestionsVO.st == resp.st)
                {
                    callback();
                    return;
                }
                // The first data lets the per-frame fetch of questions start.
                if (this.QuestionsVO == null) Init();
                // Assigning through the property, not the field, is what may register the start
                // alarm.
                this.QuestionsVO = resp;
                callback();

                #region 修改答题的数据
                // The adventure view is refreshed only when new main data was taken, and only
                // after the callback has run.
                AdventureController.Instance.View.OnRefreshOfSeverData();
                #endregion

            });
        }
        /// <summary>
        /// 申请报名参加答题
        /// </summary>
        public void RequestSignUp(Action callback)
        {
            HTTP.JsonAct("?act=Questions.signUp", null, (a) =>
            {
                // signUp is set locally on success without reloading main data, so QuestionsVO
                // must already be set.
                this.QuestionsVO.signUp = true;
                callback();
            });
        }
        /// <summary>
        /// 请求获取题目
        /// </summary>
        public void RequestGet(Action<QuestionVO> callback)
        {
            HTTP.JsonAct("?act=Questions.getCurrQuestion", null, (res) =>
            {
                var vo = res.Data.GetType<QuestionVO>();
                // Rank, ranking list and score from each question reply overwrite the main data's
                // copies.
                _questionsVO.rank = vo.rank;
                _questionsVO.rankList = vo.rankList;
                _questionsVO.score = vo.score;

                // A new Questioning is built when none exists or the main data now belongs to a
                // different round (different st), so records from an old round are not reused.
                if (this.Questioning == null || this.Questioning.StartTime != _questionsVO.st)
                    this.Questioning = new Questioning(_questionsVO);
                // SetSid advances CurSeq, and that is what lets Tick move on to the following
                // question.
                this.Questioning.SetSid(vo.seq, vo.sid, vo.answers, vo.score);

                if (callback != null) callback(vo);
            }, true, true);
        }

        /// <summary> 序号 </summary>
        /// <param name="seq">doc里是序号（注意）</param>
        /// <summary> 答案序号，基0，注意 </summary>
        /// <param name="index">doc里是答案Index（注意）</param>
        /// <summary> 请求提交服务器答案 </summary>
        public void RequestAnswer(int seq, int index)
        {
            WWWForm form = new WWWForm();
            form.AddField("seq", seq);
            // The caller's index is 1-based and is posted 0-based, so index 3 is sent as 2. The
            // record keeps the 1-based value along with the server's addScore.
            form.AddField("index", index - 1);
            HTTP.JsonAct("?act=Questions.answer", form, (ret) =>
            {
                this.Questioning.SetAnswer(seq, index, (int)ret.Data["addScore"]);
            });
        }

        //TICK
        public void Tick(float deltatime)
        {
            // Nothing is polled outside the open window.
            if (IsOpen)
            {
                // now is in milliseconds, so the 1000 threshold below allows at most one question
                // request per second.
                long now = TimeManager.NowServerMs;

                //QPS限制
                if (now - _lastRequest < 1000)
                    return;

                //取没开始的答题或者下一题(如果没有则拉重置)
                if (Questioning == null || Questioning.CurSeq == 0)
                {
                    // Before any question is known, this fetches the current one and then raises
                    // ChangedEvent. _lastRequest is set right away, so the throttle applies even
                    // while the reply is pending.
                    RequestGet((ret) => { if (ChangedEvent != null) ChangedEvent(); });//步骤:一触发定时事件(上一题的表示已经掉线) > 检查游戏是否已开启答题了 > 申请新的一题
                    _lastRequest = now;
                    return;
                }

                //拉下一题
                if (Questioning.CurSeq < this.QuestionsVO.total)
                {
                    // Questions[CurSeq] is the current question's record. Once its answer end,
                    // converted to milliseconds, has passed, the next question is fetched; with
                    // end = 1040 the fetch is allowed from now = 1,040,000.
                    int nextSeq = Questioning.CurSeq;
                    var nextQuestion = Questioning.Questions[nextSeq];
                    if (nextQuestion.end * 1000L <= now)
                    {
                        RequestGet((ret) => { if (ChangedEvent != null) ChangedEvent(); });
                        _lastRequest = now;
                    }
                    else if (nextQuestion.showEnd <= now)
                    {
                        //拉排名
                    }
                }

            }
        }
        /// <summary>
        /// Called from RequestMain only when no main data was held yet.
        /// </summary>
        public void Init()
        {
            TimeManager.Instance.RegisterTick(this);
        }
    }
}
