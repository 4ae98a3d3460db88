using Wj;

namespace LanraVia
{
    /// <summary>
    /// Base of a licence profile: name, article number, version and the features it allows.
    /// The defaults allow nothing and name no module.
    /// </summary>
    public partial class tja
    {
        public virtual string Name => null;

        public virtual string QvArticleNo => null;

        public virtual int MaxCountDbs => 0;

        /// <summary>
        /// Major version.
        /// </summary>
        public virtual int o1hq()
        {
            return 0;
        }

        /// <summary>
        /// Minor version.
        /// </summary>
        public virtual int s1hp()
        {
            return 0;
        }

        public virtual bool y1hd(string a)
        {
            return false;
        }

        public virtual bool y1hd(Qjd a)
        {
            return false;
        }
    }
}
