using Eto.Forms;

namespace BelviVo
{
    public partial class QvxApp
    {
        private static Clipboard _clipboard;

        /// <summary>
        /// The system clipboard, made on first use.
        /// </summary>
        public static Clipboard Clipboard => _clipboard ??= new Clipboard();
    }
}
