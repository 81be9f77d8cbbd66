/*
 * Copy main data: team members, the copy list, the selected sid and mopupDiamond.
 */
namespace Galletor.Hunter.Model.Adventure.SenceCopy
{
    /// <summary>
    /// 所有副本信息(打一个数组)
    /// </summary>
    public class SenceCopyVO
    {
        public SenceMemberVO[] memberList;
        public SenceCopyItemVO[] list;
        public int sid;
        public int mopupDiamond;

    }
}
