namespace Galletor.Hunter.Model.Adventure.SenceCopy
{
    /// <summary>
    /// 队伍信息
    ///          "teamId": 1125037102,
    ///          "fightVal": 3,
    ///          "memberNum": 1,
    ///          "isLock": true
    /// </summary>
    public class SenceCopyTeamVO
    {
        public long teamId;
        public int fightVal;
        public int memberNum;
        /// <summary>
        /// Absent from the sample above; it may be missing from the server data.
        /// </summary>
        public string teamLeaderName;
        public bool isLock;
    }
}
