/*
 * Tracks one question round on the client. The constructor lays out each question's start, answer
 * end and show end from the round's main data, and the model fills in each record as replies
 * arrive. SetSid records a fetched question and makes it current, while SetAnswer and SetRecord
 * store the chosen option and score. CurQuestion picks which record to display, based on server
 * time. Questions is indexed by seq, which starts at 1, so slot 0 is never filled.
 */
using Galletor.Hunter.Framework.GameTime;

namespace Galletor.Hunter.Model.Adventure.Question
{
    /// <summary>
    /// 答题状态
    /// </summary>
    public class Questioning
    {
        QuestionsVO _questionsVO;
        public int Score;
        public int StartTime { get; private set; }
        public int CurSeq { get; private set; }
        public QuestionRecord[] Questions;
        public QuestionRecord CurQuestion
        {
            get
            {
                // Before any SetSid call no question is known, so null is returned.
                if (CurSeq == 0) return null;
                long now = TimeManager.NowServerMs;
                int i = CurSeq;// seq是从1开始～total 做入参才-1
                var result = this.Questions[i];
                // Until the current question starts, the previous one is shown, if it was received.
                if (now < result.start * 1000L && this.Questions[i - 1] != null && this.Questions[i - 1].answers != null)
                    result = this.Questions[i - 1];
                return result;
            }
        }
        public Questioning(QuestionsVO vo)
        {
            _questionsVO = vo;
            this.StartTime = vo.st;
            // The extra slot lets seq index the array directly. Slot 0 stays null, which the null
            // check on Questions[i - 1] in CurQuestion relies on when CurSeq is 1.
            Questions = new QuestionRecord[vo.total + 1];//为了方便谨慎0，拉的时候使用
            for (int i = 1; i <= vo.total; i++)
            {
                QuestionRecord qr = new QuestionRecord();
                this.Questions[i] = qr;
                qr.seq = i;
                // Each question takes answer time plus show time. With st = 1000, per_questeon_sec
                // = 10 and showSec = 5, question 3 starts at 1000 + 2 * 15 = 1030, ends at 1040,
                // and its answer shows until 1045.
                qr.start = StartTime + (i - 1) * (vo.per_questeon_sec + vo.showSec);
                qr.end = qr.start + vo.per_questeon_sec;
                qr.showEnd = qr.end + vo.showSec;//展示答案
            }


        }
        /// <summary>
        /// Also replaces the round score with the server's total and makes seq current. seq must
        /// lie within 1..total, or the array index throws.
        /// </summary>
        public void SetSid(int seq, int sid, int[] answers, int score)
        {
            Questions[seq].sid = sid;
            Questions[seq].answers = answers;


            this.Score = score;
            CurSeq = seq;
        }
        /// <summary>
        /// Stores the index as the caller gave it (1-based in RequestAnswer) together with the
        /// score the server added.
        /// </summary>
        public void SetAnswer(int seq, int index, int addScore)
        {
            Questions[seq].index = index;
            Questions[seq].score = addScore;

        }
        public void SetRecord(int seq, int score)
        {
            Questions[seq].score = score;
        }

    }
    /// <summary>
    /// 答题状态的记录类
    /// </summary>
    public class QuestionRecord
    {
        public int seq;
        public int sid;
        public int start;//server的
        public int end;
        public int showEnd;
        public int index;
        public int score;
        public int[] answers;
        public QuestionRecord() { }
        public QuestionRecord(int seq, int sid, int start, int end, int score)
        {
            this.seq = seq;
            this.sid = sid;
            this.start = start;
            this.end = end;
            this.score = score;
        }
    }
}
