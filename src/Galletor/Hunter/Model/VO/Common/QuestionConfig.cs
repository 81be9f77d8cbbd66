namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// Quiz row with four answer texts and its rewards.
    /// </summary>
    public class QuestionConfig
    {
        public int sid;               // 序号
        public string topic_dsec;     // 题目
        public string answer_1;       // 答案a
        public string answer_2;       // 答案b
        public string answer_3;       // 答案c
        public string answer_4;       // 答案d
        public int gold;              // 金币奖励
        public int diamond;           // 钻石奖励
        public int exp;               // 经验奖励
    }
}
