using Eto.Forms;
using BelviVo.UI.Xplorer;
using static LanraVia.Packages.QvFiles;

namespace BelviVo.Packages
{
    public partial class DownloadControl : TableLayout, IPresenterExtra
    {
        /// <summary>
        /// Starts loading the preview images of the files the server lists.
        /// </summary>
        void AssignIconsTo(Server server)
        {
            foreach (var file in _filelist.Files)
                _ = _qmpManager.GetRelatedFilestream(file);
        }
    }
}
