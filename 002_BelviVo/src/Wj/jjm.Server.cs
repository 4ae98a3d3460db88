using System;
using System.Collections.Generic;
using System.Linq;
using QvxUserShared.User;

namespace Wj
{
    /// <summary>
    /// Addresses and request values for the licence server. The server's address is a hidden
    /// string, so here every request goes to the placeholder and fails.
    /// </summary>
    public partial class jjm
    {
        /// <summary>
        /// The hardware id sent with licence downloads: this computer's fingerprint.
        /// </summary>
        public static string kUo()
        {
            return kFH.X5P().Xv();
        }

        public static bool uUx()
        {
            return OperatingSystem.IsWindows();
        }

        public static bool iU5()
        {
            return LanraVia.PlatformDependant.IsAndroid;
        }

        /// <summary>
        /// The value of the NvnAuth header for a session token.
        /// </summary>
        public static string uUU(string sessionToken)
        {
            return sessionToken ?? string.Empty;
        }

        /// <summary>
        /// A server path made absolute on the licence server.
        /// </summary>
        public static string uM8(string path)
        {
            return SJ0.Q903(172824) + path;
        }

        public static string nUP(Uc module, string pending)
        {
            return uM8("api/module?name=" + Uri.EscapeDataString(module.Name ?? string.Empty) + Pending(pending));
        }

        public static string ibB(string activationToken, string pending)
        {
            return uM8("api/modules?acttoken=" + Uri.EscapeDataString(activationToken ?? string.Empty) + Pending(pending));
        }

        public static string abP(List<Uc> modules)
        {
            return uM8("api/modules?names=" + Uri.EscapeDataString(string.Join(";", modules.Select(m => m.Name))));
        }

        public static string MxF(string activationToken)
        {
            return uM8("api/activation?acttoken=" + Uri.EscapeDataString(activationToken ?? string.Empty));
        }

        public static string gKZ()
        {
            return uM8("api/session");
        }

        /// <summary>
        /// Whether the licence record allows an article under the running edition.
        /// </summary>
        public static ModuleUsageAllowed HYe(string articleNo, Jj3 record, SjY version)
        {
            return jjF.L9S(articleNo, record, version);
        }

        private static string Pending(string pending)
        {
            return string.IsNullOrEmpty(pending) ? string.Empty : "&pending=" + Uri.EscapeDataString(pending);
        }
    }
}
