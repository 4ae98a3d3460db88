using System.Threading.Tasks;
using BelviVo.UI.Xplorer.Dialogs;
using Eto.Forms;
using LanraVia.Db;

namespace LanraVia.Export
{
    /// <summary>
    /// An export of marks into a file format.
    /// </summary>
    public interface IDbExportDestination
    {
        /// <summary>
        /// What the file dialog of the export asks for.
        /// </summary>
        FileDialogPurpose FileDialogPurpose { get; }

        /// <summary>
        /// The control with the export's options.
        /// </summary>
        Control CreateOptionsControl();

        Task Export(Selection selection, object moreparameter = null);
    }
}
