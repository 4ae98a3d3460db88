using LanraVia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Wj
{
    public class VJ
    {
        private static oB current;

        private static string resourceText;

        private static string cachePath;

        /// <summary>
        /// Returns null when no module list has been loaded yet.
        /// </summary>
        public static List<Uc> pd()
        {
            oB data = current;
            if (data == null)
            {
                return null;
            }
            return data.AllModules;
        }

        /// <summary>
        /// Any download, parse or write failure is swallowed, leaving the current list unchanged.
        /// </summary>
        public static async Task u5()
        {
            try
            {
                HelperWeb.DownloadResult result = await HelperWeb.DownloadAsyncResult(SJ0.Q903(172092), default(HelperWeb.eWhat));
                if (result.IsOk)
                {
                    oB downloaded = HelperX.DeserialiseJsonString<oB>(result.ResultAsString, false);
                    // Requires current to be set; a null current throws here and the update is
                    // silently dropped.
                    bool isNewer = downloaded.Datetime > current.Datetime;
                    if (isNewer)
                    {
                        // The raw downloaded text is cached after the swap, so a failed write
                        // still leaves the newer list in memory.
                        current = downloaded;
                        File.WriteAllText(cachePath, result.ResultAsString);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public VJ()
        {
        }
    }
}
