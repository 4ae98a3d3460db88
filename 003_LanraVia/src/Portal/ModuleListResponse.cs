using System.Collections.Generic;

namespace LanraVia.Portal
{
    /// <summary>
    /// The account server's answer listing the modules of an activation.
    /// </summary>
    public class ModuleListResponse
    {
        public string ActivationToken { get; set; }

        public string ModuleId { get; set; }

        public List<ModuleInfo> Modules { get; set; } = new List<ModuleInfo>();
    }
}
