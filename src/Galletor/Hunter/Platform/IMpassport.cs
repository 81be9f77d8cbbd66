using UnityEngine;
using Galletor.Hunter.Platform.VO;

namespace Galletor.Hunter.Platform
{
    /// <summary>
    /// An account branch: the platform's part of the login, the game status reports and the quit.
    /// </summary>
    public interface IMpassport
    {
        PlatFormMode PlatFormID { get; }

        /// <summary>
        /// Adds the platform's login fields to the form of the login request.
        /// </summary>
        void LoginPlat(WWWForm form);

        void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null);

        /// <summary>
        /// False when the platform quits the game itself, through QuiteAction.
        /// </summary>
        bool useDefaultQuit { get; }

        void QuiteAction();
    }
}
