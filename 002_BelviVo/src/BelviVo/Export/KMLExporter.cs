/*
 * Exports a selection to a KML file, or to a zipped KMZ when the parameter's format is Kmz, by
 * passing the file path, selection and application name and version to KmlManager. The same format
 * value also picks the file dialog purpose, so the dialog and the written file type stay in step.
 * Nothing is awaited, so the work runs on the caller's thread before the task is returned.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia.Xml;
using BelviVo.UI.Xplorer.Dialogs;
using System;
using System.Threading.Tasks;

namespace BelviVo.Export
{
    public class KMLExporter : IDbExportDestination
    {
        #region Fields (2) 

        private LanraVia.Export.MarksExportParameter _parameter;
        private ReportProgressDelegate _progress;

        #endregion Fields 
        #region Constructors (1) 

        public KMLExporter(LanraVia.Export.MarksExportParameter parameter, ReportProgressDelegate progress)
        {
            _parameter = parameter;
            _progress = progress;
        }

        #endregion Constructors 
        #region Methods (3) 

        // Public Methods (3) 

        public async System.Threading.Tasks.Task Export(LanraVia.Db.Selection selection, object moreparameter)
        {
            try
            {
                // The last argument is true only for Kmz; Kml and any other format pass false.
                new KmlManager().Export((string)_parameter.File, selection, QvxApp.NameVersion, _parameter.Format == MarksExportFormat.Kmz);
            }
            catch (Exception)
            {
                // Rethrows unchanged, so a KmlManager failure faults the returned task for the
                // awaiting caller.
                throw;
            };
            return;
        }

        public Control CreateOptionsControl()
        {
            // An empty label, because this format offers no export options.
            return new Label();
        }

        public FileDialogPurpose FileDialogPurpose
        {
            get
            {
                // Only Kmz gets the KMZ dialog purpose. Any other format falls back to KML.
                if (_parameter.Format == LanraVia.Export.MarksExportFormat.Kmz)
                {
                    return FileDialogPurpose.ExportKmz;
                }
                else
                {
                    return FileDialogPurpose.ExportKml;
                }
            }
        }

        #endregion Methods 
    }
}
