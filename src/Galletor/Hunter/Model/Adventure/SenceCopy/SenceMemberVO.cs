/*
 * Holds one team member's nickname, power and captain flag.
 */
namespace Galletor.Hunter.Model.Adventure.SenceCopy
{
    public class SenceMemberVO
    {
        public string name; //队员昵称
        public int power; //队员战力
        public bool isCaptain; //是否队长

    }
}
