using System.Collections.Generic;

namespace LanraVia.Portal
{
    /// <summary>
    /// The account server's answer to a module activation: the tokens and the files it unlocks.
    /// </summary>
    public class ModuleActivationResponse
    {
        public string ActivationToken { get; set; }

        public string ModuleToken { get; set; }

        public List<ActivationInfo> ResponseData { get; set; } = new List<ActivationInfo>();
    }
}
