using System;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Model.VO;

namespace Galletor.Hunter.Model.Login
{
    /// <summary>
    /// The login of this session: the platform identity, the server list the index sent and the
    /// server chosen from it.
    /// </summary>
    public class LoginModel
    {
        private static readonly LoginModel mInstance = new LoginModel();

        private SppServerItem mCurrentServer;

        public static LoginModel Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Raised whenever CurrentServer is set, also to null.
        /// </summary>
        public event Action CurrentServerChanged;

        public SppPuinfo Puinfo { get; set; }

        public SppIndex ServerIndex { get; private set; }

        public SppServerItem CurrentServer
        {
            get { return mCurrentServer; }
            set
            {
                mCurrentServer = value;
                if (CurrentServerChanged != null)
                {
                    CurrentServerChanged();
                }
            }
        }

        /// <summary>
        /// Keeps the index and picks its server: the one the account last played on, else the one
        /// last chosen on this device, else the index's default, else the first of the list.
        /// </summary>
        public void setDefaultServer(SppIndex index)
        {
            ServerIndex = index;
            SppServerItem server = findServer(index.lastLoginServerId);
            if (server == null)
            {
                server = findServer(SystemSettingModel.Instance.lastServer);
            }
            if (server == null)
            {
                server = index.defaultServer ?? findServer(index.defaultServerId);
            }
            if (server == null && index.serverList != null && index.serverList.Length > 0)
            {
                server = index.serverList[0];
            }
            CurrentServer = server;
        }

        /// <summary>
        /// Forgets the identity, the list and the choice, as when changing server.
        /// </summary>
        public void Cleer()
        {
            Puinfo = null;
            ServerIndex = null;
            CurrentServer = null;
        }

        private SppServerItem findServer(int serverId)
        {
            if (ServerIndex == null || ServerIndex.serverList == null)
            {
                return null;
            }
            return Array.Find(ServerIndex.serverList, item => item.serverId == serverId);
        }
    }
}
