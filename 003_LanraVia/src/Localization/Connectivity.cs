using System.Net.NetworkInformation;

namespace LanraVia.Localization
{
    public static class Connectivity
    {
        /// <summary>
        /// True when a network connection is up.
        /// </summary>
        public static bool IsOnline()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
