using System.Threading.Tasks;

namespace BelviVo.UI
{
    /// <summary>
    /// The parts of the running application the UI asks about.
    /// </summary>
    public static class App
    {
        static readonly Browser s_browser = new Browser();

        /// <summary>
        /// True when Eto runs on its WPF platform.
        /// </summary>
        public static bool Wpf => Helper.IsWpf;

        /// <summary>
        /// Where web pages of the program are shown.
        /// </summary>
        public static Browser ChromiumEmbedded => s_browser;

        /// <summary>
        /// Shows pages in the system browser.
        /// </summary>
        public class Browser
        {
            public void ProcessUri(string uri)
            {
                if (!string.IsNullOrEmpty(uri))
                    Helper.OpenUrl(uri);
            }

            /// <summary>
            /// Shows the page of a package's data set; the data set gives its address as text.
            /// </summary>
            public Task ProcessQid(object qid)
            {
                if (qid != null)
                    ProcessUri(qid.ToString());
                return Task.CompletedTask;
            }
        }
    }
}
