/*
 * Main quiz data and its parts: the round window st/et in server seconds, the question count,
 * per-question answer and show durations, the sign-up flag, reward entries with start, end and
 * item id, and the player's rank, score and ranking list.
 */
namespace Galletor.Hunter.Model.Adventure.Question
{
    /// <summary>
    /// 答题界面数据
    /// </summary>
    public class QuestionsVO
    {
        public int st;
        public int et;
        public int total;
        public int showSec;
        public int per_questeon_sec;
        public bool signUp;
        public QuestionReward[] rewards;
        public QuestionRankVO[] rankList;
        public int rank;
        public int score;
    }
    /// <summary>
    /// 答题排名
    /// </summary>
    public class QuestionRankVO
    {
        public long uid;
        public string name;
        public int rank;
        public int score;
    }
    /// <summary>
    /// 答题奖励
    /// </summary>
    public class QuestionReward
    {
        public int start;
        public int end;
        public int itemId;
    }
}
