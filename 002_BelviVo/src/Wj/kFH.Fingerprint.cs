using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace Wj
{
    public partial class kFH
    {
        /// <summary>
        /// The fingerprint of this computer: its name and the addresses of its network adapters.
        /// </summary>
        public static jM X5P()
        {
            List<string> ids = new List<string> { Environment.MachineName };
            try
            {
                ids.AddRange(NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(n => n.GetPhysicalAddress().ToString())
                    .Where(a => a.Trim('0').Length > 0)
                    .OrderBy(a => a));
            }
            catch (NetworkInformationException)
            {
            }
            return new jM(ids);
        }

        /// <summary>
        /// True when a stored fingerprint belongs to this computer: at least half of its ids are
        /// found here. An empty fingerprint belongs to no computer.
        /// </summary>
        public static bool L50(string fingerprint)
        {
            jM stored = new jM(fingerprint);
            int count = stored.bZ().Count();
            if (count == 0)
            {
                return false;
            }
            return X5P().Sk(stored, (count + 1) / 2);
        }
    }
}
