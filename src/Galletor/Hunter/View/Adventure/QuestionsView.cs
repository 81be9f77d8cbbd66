/*
 * Runs the quiz event panel and switches between two modes: an answering screen and a main screen
 * with start time, rules and awards. UpdateView runs on every model change and picks the mode. It
 * chooses answering only while server time is inside the event window and a question sequence is
 * active. In answering mode, Update runs every frame to drive the countdown and the result text.
 * ShowQuestions and ShowRanks skip redrawing while the question record or rank array is the same
 * object they last drew. An answer click locks every button and sends the chosen answer with the
 * current sequence number to the model.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Adventure.Question;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Adventure;

namespace Galletor.Hunter.View.Adventure
{
    public class QuestionsView : MonoBehaviour
    {
        public Text Txt_Time;
        public Transform[] TF_RankList;
        public Text Txt_Center;
        public ButtonExt[] Btn_Answers;
        public Transform Tf_AwardList;

        /// <summary>
        /// Snapshot of the model's event data, refreshed by UpdateView; ShowRanks and ShowMain read
        /// it, so UpdateView must run before them.
        /// </summary>
        private QuestionsVO _data;
        /// <summary>
        /// True only between ShowAnswer and ShowMain; Update does nothing while it is false.
        /// </summary>
        private bool _isShowAnser;
        private QuestionsModel _model = Singleton<QuestionsModel>.Instance;
        /// <summary>
        /// Last question record drawn, compared by reference, so any new record object forces a
        /// redraw.
        /// </summary>
        private QuestionRecord _curQuestion;
        /// <summary>
        /// Rank array last drawn, also compared by reference.
        /// </summary>
        private QuestionRankVO[] _rankList;
        /// <summary>
        /// Static, so it is shared by every instance; once the first click clears it, the analytics
        /// event is not sent again until other code sets it back.
        /// </summary>
        public static bool IsAnswer = true;

        void Awake()
        {
            transform.Find("Content/Main/Btn_SignUp/Text").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi_baomingcanjia");

            // Every answer button shares one handler, which tells them apart by GameObject name.
            foreach (var item in Btn_Answers)
                item.onClickExt += OnAnswerClick;

            // Unsubscribed in OnDestroy so a destroyed view is not called on later model changes.
            _model.ChangedEvent += UpdateView;
        }

        void OnDestroy()
        {
            _model.ChangedEvent -= UpdateView;
        }

        public void UpdateView()
        {
            _data = _model.QuestionsVO;
            int timestamp = TimeManager.NowServer;

            // For example, st=1000, et=2000, now=1500 and CurSeq=3 gives the answering screen;
            // now=2000 or CurSeq=0 gives the main screen.
            if (_data.st <= timestamp && _data.et > timestamp && _model.Questioning != null && _model.Questioning.CurSeq != 0)
            {
                ShowAnswer();
            }
            else
            {
                ShowMain();
            }
            AdventureController.Instance.View.OnRefreshOfSeverData();
        }

        void Update()
        {
            if (!_isShowAnser)
                return;

            int timestamp = TimeManager.NowServer;
            //超时强制刷新VIew
            if (timestamp >= _model.QuestionsVO.et)
            {
                UpdateView();
                return;
            }

            var question = _model.Questioning.CurQuestion;

            // Remaining time in server time units; for example, end=1530 and now=1500 shows 30 in
            // the countdown.
            int timeLeft = question.end - timestamp;
            if (timeLeft > 0)
            {
                Txt_Time.text = string.Format(Singleton<LanguageSystem>.Instance.getText("QuestionsView", "djs"), timeLeft);
            }
            else
            {
                // ShowRanks returns at once while the rank array is unchanged, so calling it every
                // frame after the question closes costs little.
                ShowRanks();

                Txt_Time.text = question.score > 0 ? Singleton<LanguageSystem>.Instance.getText("QuestionsView", "hdzq") + question.score : Singleton<LanguageSystem>.Instance.getText("QuestionsView", "hdcw");
            }

            // ShowQuestions draws only when the model has switched to a new question record, so
            // the next question appears on the first frame after the switch.
            ShowQuestions();
        }

        private void ShowAnswer()
        {
            _isShowAnser = true;

            // Answering mode hides the award list and shows the answer buttons; ShowMain does the
            // reverse.
            Tf_AwardList.gameObject.SetActive(false);
            foreach (var item in Btn_Answers)
                item.gameObject.SetActive(true);

            ShowQuestions();

            ShowRanks();
        }

        void OnAnswerClick(GameObject go)
        {
            if (IsAnswer == true)
            {
                AnalySDKManager.TrackEvent(AnalySdkKey.AdventureDetail_Question, AnalySdkValue.AdventureDetail_Question_AnswerTheQuestion);
                IsAnswer = false;
            }
            // The chosen button is highlighted at once, before any server reply.
            go.GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite("Sprites/Common/button/按钮-1");
            // The answer number is the integer after the first ten characters of the button's
            // name, so button names must keep that prefix length; a non-numeric tail throws
            // FormatException.
            int answer = int.Parse(go.name.Substring(10));
            int seq = _model.Questioning.CurQuestion.seq;
            // Disabling every button blocks a second answer; because ShowQuestions skips the same
            // question, this locked and greyed state stays until the question changes.
            foreach (var item in Btn_Answers)
            {
                item.enabled = false;
                if (item.gameObject != go)
                    item.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            _model.RequestAnswer(seq, answer);
        }

        private void ShowQuestions()
        {
            var data = _model.Questioning.CurQuestion;
            if (data == null || _curQuestion == data)
                return;

            // Static question data supplies the topic and the four answer texts.
            var q = StaticHttpData.Instance.GetQuestion(data.sid);
            Txt_Center.text = data.seq + ": " + q.topic_dsec;

            // data.answers holds 1-based answer numbers in display order; for example, {3,1,4,2}
            // puts answer_3 on the first button.
            var answer = new string[] { q.answer_1, q.answer_2, q.answer_3, q.answer_4 };

            // If the first button has no Text child, the method returns before recording
            // _curQuestion, so it tries again on the next call.
            if (Btn_Answers[0].GetComponentInChildren<Text>() == null)
            {
                return;
            }
            Btn_Answers[0].GetComponentInChildren<Text>().text = answer[data.answers[0] - 1];
            Btn_Answers[1].GetComponentInChildren<Text>().text = answer[data.answers[1] - 1];
            Btn_Answers[2].GetComponentInChildren<Text>().text = answer[data.answers[2] - 1];
            Btn_Answers[3].GetComponentInChildren<Text>().text = answer[data.answers[3] - 1];

            // A non-zero index means this question was already answered; it is the 1-based button
            // position, so index 2 highlights the second button and greys the other three.
            var isComplite = data.index != 0;

            for (int i = 0; i < Btn_Answers.Length; i++)
            {
                var btn = Btn_Answers[i];
                btn.enabled = !isComplite;

                if (isComplite)
                {
                    if (i == data.index - 1)
                    {
                        btn.GetComponent<Image>().material = null;
                        btn.GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite("Sprites/Common/button/按钮-1");
                       
                    }
                    else
                    {
                        btn.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                        btn.GetComponent<Image>().overrideSprite = null;
                    }
                }
                else
                {
                    // Unanswered questions clear any grey material or sprite left from the
                    // previous question.
                    btn.GetComponent<Image>().material = null;
                    btn.GetComponent<Image>().overrideSprite = null;
                }
            }

            _curQuestion = data;
        }

        private void ShowRanks()
        {
            if (_rankList == _data.rankList)
                return;

            // Slot 3 is the player's own row; slots 0 to 2 hold the top three.
            Transform tr = TF_RankList[3];
            tr.Find("Txt_Name").GetComponent<Text>().text = UserModel.Instance.UserName;
            tr.Find("Txt_Rank").GetComponent<Text>().text = _data.score.ToString();

            for (int i = 0; i < 3; i++)
            {
                tr = TF_RankList[i];
                string name;
                string score;
                // Missing entries get placeholder text and score 0; with one entry, slots 1 and 2
                // show the placeholder.
                if (_data.rankList.Length > i)
                {
                    name = _data.rankList[i].name;
                    score = _data.rankList[i].score.ToString();
                }
                else
                {
                    name = Singleton<LanguageSystem>.Instance.getText("QuestionsView", "xwyd");
                    score = "0";
                }

                tr.Find("Txt_Name").GetComponent<Text>().text = name;
                tr.Find("Txt_Rank").GetComponent<Text>().text = score;
            }

            _rankList = _data.rankList;
        }

        private void ShowMain()
        {
            _isShowAnser = false;

            Tf_AwardList.gameObject.SetActive(true);
            foreach (var item in Btn_Answers)
                item.gameObject.SetActive(false);

            // The start time is formatted as two-digit hour and minute; for example, 9:05 gives
            // "09:05".
            DateTime dt = TimeUtil.TimestampDateTime(_data.st);
            Txt_Time.text = string.Format(Singleton<LanguageSystem>.Instance.getText("QuestionsView", "kqdt"), string.Format("{0:D2}:{1:D2}", dt.Hour, dt.Minute));
            Txt_Center.text = Singleton<LanguageSystem>.Instance.getText("QuestionsView", "dtgz");

            ShowRanks();

            // Old award icons are removed first, so repeated calls do not stack duplicates.
            DisplayUtils.DestoryAllChildren(Tf_AwardList);
            var  ItemList = StaticHttpData.Instance.GetActivityRewardVO(1, UserModel.Instance.Level);
            foreach (var data in ItemList)
            {
                // Each reward string is split on '_'; the first part is parsed as an item id and
                // the second as a count.
                string[] itemInfos = data.Split('_');
                AwardItem itemView = DisplayUtils.CreateUiToParent("GUI/Adventure/AwardItem", Tf_AwardList).GetComponent<AwardItem>();
                itemView.SetData(System.Int32.Parse(itemInfos[0]), System.Int32.Parse(itemInfos[1]), 0, false);
            }
        }

        private void OnSignUpClick()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.AdventureDetail_Question, AnalySdkValue.AdventureDetail_Question_SignUp);
            _model.RequestSignUp(() => { });
        }
    }
}
