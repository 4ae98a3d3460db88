using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BelviVo.UI;
using Eto.Forms;

namespace Wj
{
    public partial class YFl : Panel
    {
        /// <summary>
        /// State of one account action: the panel, its busy switch and the buttons that show the
        /// progress of login (qNe) and logout (zW7).
        /// </summary>
        private sealed partial class ey
        {
            public YFl wWl;
            public Action<bool> HNz;
            public ButtonWithProgress qNe;
            public ButtonWithProgress zW7;
        }

        private sealed partial class ez
        {
            internal void wWQ()
            {
                Owner.SetBusy(Busy);
            }
        }

        /// <summary>
        /// State of the dialog opener: bwr is the state, bwt the awaiter of the modal dialog,
        /// bws the builder.
        /// </summary>
        private partial struct fg
        {
            public int bwr;
            public TaskAwaiter bwt;
            public AsyncVoidMethodBuilder bws;
        }

        /// <summary>
        /// Opens the account dialog, or brings the open one to the front.
        /// </summary>
        public static void p5A()
        {
            fg opener = default(fg);
            opener.bws = AsyncVoidMethodBuilder.Create();
            opener.bwr = -1;
            opener.bws.Start(ref opener);
        }

        private static DialogEx M5w;
        private static bool M5B;
        private static readonly int C54 = 720;

        /// <summary>
        /// The dialog has closed: a later call opens a new one, and the page-closed steps run.
        /// </summary>
        private static void T5y(object sender, EventArgs e)
        {
            M5w = null;
            AccountPageClosed(sender, e);
        }

        private static void ApplicationCallback()
        {
            NotifyNewArticles();
        }
    }
}
