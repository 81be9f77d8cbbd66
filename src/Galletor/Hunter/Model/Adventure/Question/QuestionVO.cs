/*
 * Carries one fetched question's sequence, id and answer options, plus the player's rank, score
 * and ranking list.
 */
namespace Galletor.Hunter.Model.Adventure.Question
{
    /// <summary>
    /// 题目
    /// </summary>
    public class QuestionVO
    {
        public QuestionRankVO[] rankList;
        public int rank;
        public int score;

        public int sid;
        public int seq;
        public int[] answers;
    }
}
