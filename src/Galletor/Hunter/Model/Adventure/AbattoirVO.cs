namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// The abattoir team the player is in: at most three members, one of them the leader.
    /// </summary>
    public class AbattoirVO
    {
        public long teamId;
        public long teamLeader;
        public AbattoirMemberVO[] memberList;
    }
}
