using BelviVo;
using System.IO;
using Wj;

namespace QvxPhotos.Exiftool
{
    internal class ExifToolHelper
    {
        internal static ExifToolHelper instance;

        /// <summary>
        /// Returns true only when the tool executable exists; when it is missing, the user is asked
        /// whether to get it and false is returned either way.
        /// </summary>
        private bool ExifToolExe(out string exe)
        {
            exe = SJ0.Q903(5274);

            if (!File.Exists(exe))
            {
                if (Helper.MessageBoxShowYesNo(QvLoc.Resources.Resources7.r6157, null, Eto.Forms.MessageBoxDefaultButton.OK))
                    Helper.OpenUrl(SJ0.Q903(5366));

                return false;
            }
            return true;
        }

        public ExifToolHelper()
        {
        }
    }
}
