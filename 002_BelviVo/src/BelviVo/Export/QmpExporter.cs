/*
 * Writes the selection as a package to the parameter's file through PackageManager, and asks for
 * the Qmp file dialog. The export runs synchronously inside Export, so the task is already
 * finished when it is returned.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia.Packages;
using BelviVo.UI.Xplorer.Dialogs;
using System.Threading.Tasks;

namespace BelviVo.Export
{
    public class QmpExporter : IDbExportDestination
    {
        #region Fields (2) 

        private LanraVia.Export.MarksExportParameter _parameter;
        private ReportProgressDelegate _progress;

        #endregion Fields 
        #region Constructors (1) 

        public QmpExporter(LanraVia.Export.MarksExportParameter parameter, ReportProgressDelegate progress)
        {
            _parameter = parameter;
            this._progress = progress;
        }

        #endregion Constructors 
        #region Methods (3) 

        // Public Methods (3) 

        public async System.Threading.Tasks.Task Export(LanraVia.Db.Selection selection, object moreparameter)
        {
            // An exception thrown here comes back as a faulted task, because the method awaits
            // nothing.
            PackageManager.Export(selection, _parameter.File);
            return;
        }

        public Control CreateOptionsControl()
        {
            // An empty label, because this format offers no export options.
            return new Label();
        }

        public FileDialogPurpose FileDialogPurpose => FileDialogPurpose.ExportQmp;

        #endregion Methods 
    }
}
