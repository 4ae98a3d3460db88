using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Eto.Forms;
using LanraVia.Localization;

namespace Wj
{
    /// <summary>
    /// Offline work: the switch that keeps the program from the licence and live servers, and the
    /// offline activation codes.
    /// </summary>
    public class HjB
    {
        private static bool _offline;

        /// <summary>
        /// The data of an offline activation code: the account, the device and its modules.
        /// </summary>
        public class vb1
        {
            public string ID { get; set; }

            public int ClientId { get; set; }

            public int DeviceId { get; set; }

            public List<LJw> Modules { get; set; } = new List<LJw>();

            public class LJw
            {
                public string ArticleNr { get; set; }

                public string SerialNr { get; set; }

                public int UsageDays { get; set; }
            }
        }

        /// <summary>
        /// True while the user works offline.
        /// </summary>
        public static bool klF()
        {
            return _offline;
        }

        /// <summary>
        /// True while the licence is kept as it is, without asking the servers: offline work.
        /// </summary>
        public static bool Dl7()
        {
            return _offline;
        }

        /// <summary>
        /// The status bar text: shown while offline.
        /// </summary>
        public static string Info => _offline ? AppResources.TextOffline : string.Empty;

        /// <summary>
        /// The settings control that switches offline work on and off.
        /// </summary>
        public static Control D9z()
        {
            CheckBox offline = new CheckBox { Text = AppResources.TextOffline, Checked = _offline };
            offline.CheckedChanged += (s, e) => _offline = offline.Checked == true;
            return offline;
        }

        /// <summary>
        /// Decodes an offline activation code. A code is only valid with the vendor's signature,
        /// and the key to check it is not in the program's sources, so every code is refused.
        /// </summary>
        public static vb1 elQ(string code64)
        {
            if (string.IsNullOrWhiteSpace(code64))
            {
                throw new ArgumentException(AppResources.AccountInvalidLic);
            }
            Convert.FromBase64String(code64.Trim());
            throw new CryptographicException(AppResources.AccountInvalidLic);
        }
    }
}
