using Galletor.Hunter.Model.VO.User;

namespace Galletor.Hunter.Model.Attribute
{
    /// <summary>
    /// A player as the attribute screens show one: the record, the equipment worn and the god
    /// head that fights beside the player (null for none).
    /// </summary>
    public class AttrUserInfoVO
    {
        public UserVO user;
        public Equips equip;
        public GodHeadVO godHoodInfo;
    }
}
