/*
 * Stores a cached login: platform user info plus the chosen server id and URL.
 */
using Galletor.Hunter.Model.VO;
namespace Galletor.Hunter.Model.VO.User
{
    public class UserCacheVO
    {
        public SppPuinfo puinfo;
        public int ServerId;
        public string ServerUrl;

    }
}
