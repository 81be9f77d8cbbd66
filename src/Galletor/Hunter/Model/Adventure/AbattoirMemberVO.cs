namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// A player of the abattoir, as a team member or a row of the score ranking.
    /// </summary>
    public class AbattoirMemberVO
    {
        public long uid;
        public string name;
        public int lv;
        public int viplv;
        public long fightVal;
        public int score;
        public int rank;
    }
}
