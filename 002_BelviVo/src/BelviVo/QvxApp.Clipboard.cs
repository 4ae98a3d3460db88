using Eto.Forms;

namespace BelviVo
{
    public partial class QvxApp
    {
        /// <summary>
        /// The system clipboard (Eto's shared instance).
        /// </summary>
        public static Clipboard Clipboard => Eto.Forms.Clipboard.Instance;
    }
}
