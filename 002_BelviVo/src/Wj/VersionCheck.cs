using System;
using BelviVo;

namespace Wj
{
    /// <summary>
    /// Whether an update may be installed: after the maintenance of the licensed edition has run
    /// out, only versions released before its end. Without a licence module there is no
    /// maintenance to run out.
    /// </summary>
    public static class VersionCheck
    {
        public static bool IsAllowed(Version version)
        {
            if (QvxApp.ActualVersion?.a1hc() == null)
            {
                return true;
            }
            return zjI.VlY(version);
        }
    }
}
