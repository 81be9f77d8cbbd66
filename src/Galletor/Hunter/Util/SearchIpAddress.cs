using System.Net.NetworkInformation;
using System.Net.Sockets;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Util
{
    /// <summary>
    /// This device's address on its network, as chat messages carry it.
    /// </summary>
    public class SearchIpAddress : Singleton<SearchIpAddress>
    {
        private string mIPAdd;

        /// <summary>
        /// The first IPv4 address of an interface that is up and not the loopback, read once;
        /// 127.0.0.1 when the device has none.
        /// </summary>
        public string IPAdd
        {
            get
            {
                if (mIPAdd == null)
                {
                    mIPAdd = "127.0.0.1";
                    foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (adapter.OperationalStatus != OperationalStatus.Up || adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                            continue;
                        foreach (UnicastIPAddressInformation address in adapter.GetIPProperties().UnicastAddresses)
                        {
                            if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                mIPAdd = address.Address.ToString();
                                return mIPAdd;
                            }
                        }
                    }
                }
                return mIPAdd;
            }
        }
    }
}
