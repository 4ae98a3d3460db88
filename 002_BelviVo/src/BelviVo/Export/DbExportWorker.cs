using LanraVia;
using LanraVia.Export;
using LanraVia.Db;
using LanraVia.Import;
using QvxV1;
using LanraVia.Packages;
using BelviVo.UI;
using Eto.Forms;

/*
 * DbExportWorker -> Export (One of many formats)
 * */

namespace BelviVo.Export
{
    public class DbExportWorker
    {
        #region Methods (2) 

        // Public Methods (2) 

        
        public static IDbExportDestination FromMarksExportFormat (MarksExportFormat format)
        {
            var dest = new MarksExportParameter();
            dest.Format = format;
            // Each call creates a new progress control, which the returned exporter reports to.
            var progressDialog = new ReportProgressControl(false, false, false);
            // The parameter built here sets only the format, so the target file path stays at its
            // default.
            return DbExportWorker.From(dest, new ReportProgressDelegate(progressDialog.ReportProgress), null);
            
        }

        /// <summary>
        /// Create an export with default parameters
        /// </summary>
        public static IDbExportDestination From(object p, object progressView, Selection fileList = null)
        {
            // Any object that is not a MarksExportParameter makes the method return null instead
            // of throwing.
            var marksexportfileinfo = p as MarksExportParameter;
            if (marksexportfileinfo != null)
            {
                switch (marksexportfileinfo.Format)
                {
                    case MarksExportFormat.QvKMZ:
                    case MarksExportFormat.QvKML:
                        // KMZ and KML share one exporter, which reads the format again to pick its
                        // file dialog.
                        return new KMLExporter(marksexportfileinfo, (ReportProgressDelegate)progressView);                        

                    case MarksExportFormat.QvQMP:
                        return new QmpExporter(marksexportfileinfo, (ReportProgressDelegate)progressView);

                    case MarksExportFormat.TomTomItn:
                        return new TomTomItnExporter(marksexportfileinfo, (ReportProgressDelegate)progressView);

                    case MarksExportFormat.GarGPX:
                        return new GarminGpxExporter(marksexportfileinfo, (ReportProgressDelegate)progressView);

                    case MarksExportFormat.QvCSV:
                        // Only the CSV exporter receives the file list. The other exporters never
                        // see it.
                        return new CSVExporter(marksexportfileinfo, (ReportProgressDelegate)progressView, fileList);

                    case MarksExportFormat.TomTomGPX:
                        return new TomTomGpxEporter(marksexportfileinfo, (ReportProgressDelegate)progressView);

                    case MarksExportFormat.QvGPX:
                        return new GpxExporter(marksexportfileinfo, (ReportProgressDelegate)progressView);

                    case MarksExportFormat.QvQMV:
                        return new QmvExporter(marksexportfileinfo, (ReportProgressDelegate)progressView);
                }
            }

            // Formats with no case above also return null, so callers must check the result before
            // using it.
            return null;

        }  
        #endregion Methods 
    }
}
