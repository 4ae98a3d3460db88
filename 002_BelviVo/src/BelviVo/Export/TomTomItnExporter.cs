/*
 * Writes a TomTom ITN itinerary from a selection that must be exactly one route. Export checks the
 * selection first, then creates or overwrites the target file and lets TomTomManager write into
 * the open stream. The stream is closed when writing ends or fails.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia.Xml;
using BelviVo.UI.Xplorer.Dialogs;
using System;
using System.IO;
using System.Threading.Tasks;

namespace BelviVo.Export
{
    public class TomTomItnExporter : IDbExportDestination
    {
        #region Fields (2) 

        private LanraVia.Export.MarksExportParameter _parameter;
        private ReportProgressDelegate _progress;

        #endregion Fields 
        #region Methods (4) 

        // Constructors (1) 

        public TomTomItnExporter(LanraVia.Export.MarksExportParameter parameter, LanraVia.ReportProgressDelegate progress)
        {
            _parameter = parameter;
            this._progress = progress;
        }

        // Public Methods (3) 

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async System.Threading.Tasks.Task Export(LanraVia.Db.Selection selection, object moreparameter)
        {
            // When this check fails, Export throws before File.Create, so an existing file at that
            // path is left untouched. Because nothing is awaited, the exception reaches the caller
            // as a faulted task.
            if (!selection.IsSingleRoute)
            {
                throw new Exception("Selection must contain one single route.");
            }

            // The using block disposes the stream even when ExportItn throws, which can leave an
            // incomplete file behind.
            using (var fileStream = File.Create(_parameter.File))
            {
                // Only MarkExFirstItem is passed; the check above ensures the selection is a
                // single route.
                new TomTomManager().ExportItn(fileStream, selection.MarkExFirstItem);
            }
            return;
        }

        public Control CreateOptionsControl()
        {
            Label newLabel = new Label();
            return newLabel;
        }

        public FileDialogPurpose FileDialogPurpose => FileDialogPurpose.ExportItn;

        #endregion Methods 
    }
}
