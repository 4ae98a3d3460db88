using System.Collections.Generic;
using System.Linq;

namespace Wj
{
    public partial class Jj3
    {
        /// <summary>
        /// The default modules of this computer, as the licence server lists them.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Defaults")]
        public List<Uc> Defaults { get; set; }

        /// <summary>
        /// Adds each default module whose article is not in the module list yet, as a copy. A
        /// default module is a module like any other: it counts only once it is activated.
        /// </summary>
        public void ApplyDefaults()
        {
            if (Defaults == null)
                return;
            if (Modules == null)
                Modules = new List<Uc>();
            foreach (Uc d in Defaults.Where(d => d != null && !string.IsNullOrEmpty(d.QvArticleNo)))
            {
                if (!Modules.Any(m => jjF.r9m(m.QvArticleNo, d.QvArticleNo)))
                    Modules.Add(d.M8());
            }
        }

        /// <summary>
        /// Drops the entries of the module list that are no module: separators, titles and web
        /// links, which carry no article number.
        /// </summary>
        public void RlT()
        {
            Modules?.RemoveAll(m => m == null || string.IsNullOrEmpty(m.QvArticleNo));
        }
    }
}
