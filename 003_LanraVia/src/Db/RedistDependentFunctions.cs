using System.Linq;
using QvxUserShared.User;

namespace LanraVia.Db
{
    public static class RedistDependentFunctions
    {
        /// <summary>
        /// True when the licence state holds an activated module; without a licence the online
        /// maps (and what depends on them) are off.
        /// </summary>
        public static bool IsOnlineMapActive(Wj.Jj3 a_state)
        {
            return a_state?.Modules?.Any(m => m != null && m.ActivationStatus == ModuleActivationStatus.Activated) == true;
        }
    }
}
