/*
 * Exports the selection to a QMV file on a thread-pool thread. QmvManager gets the progress
 * delegate passed in at construction. Awaiting Export lets the caller wait for the finished file,
 * and any error from ExecuteQmv reaches that caller through the task.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Export;
using BelviVo.UI.Xplorer.Dialogs;
using System;
using System.Threading.Tasks;

namespace BelviVo.Export
{
    public class QmvExporter : IDbExportDestination
    {
        #region Fields (2) 

        private LanraVia.Export.MarksExportParameter _parameter;
        private ReportProgressDelegate _progress;

        #endregion Fields 
        #region Methods (4) 

        // Constructors (1) 

        public QmvExporter(LanraVia.Export.MarksExportParameter parameter, ReportProgressDelegate progress)
        {

            _parameter = parameter;
            _progress = progress;
        }

        // Public Methods (3) 

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async System.Threading.Tasks.Task Export(LanraVia.Db.Selection selection, object moreparameter)
        {
            // Task.Run keeps the export off the caller's thread; the await brings its completion
            // or exception back to the caller.
            await Task.Run(() =>
            {
                try
                {
                    // The progress delegate goes to QmvManager along with the selection and the
                    // target path.
                    new QvxV1.QmvManager(selection, _parameter.File, _progress).ExecuteQmv();
                }
                catch (Exception e)
                {
                    throw e;
                }
            });

        }

        public Control CreateOptionsControl()
        {
            return new Label();
        }

        public FileDialogPurpose FileDialogPurpose => FileDialogPurpose.ExportQmv;

        #endregion Methods 
    }
}
