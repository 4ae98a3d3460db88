using Wj;

namespace LanraVia
{
    public partial class tja
    {
        /// <summary>
        /// The module of this profile; none by default.
        /// </summary>
        public virtual Uc a1hc()
        {
            return null;
        }
    }
}
