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
                    case MarksExportFormat.Kmz:
                    case MarksExportFormat.Kml:
                        // KMZ and KML share one exporter, which reads the format again to zip a KMZ
                        // and to pick its file dialog.
                        return new KMLExporter(marksexportfileinfo, (ReportProgressDelegate)progressView);                        

                    case MarksExportFormat.QvQMP:
                        return new QmpExporter(marksexportfileinfo, (ReportProgressDelegate)progressView);

                    case MarksExportFormat.TomTomItn:
                        return new TomTomItnExporter(marksexportfileinfo, (ReportProgressDelegate)progressView);

                    case MarksExportFormat.GarGPX:
                        return new GarminGpxExporter(marksexportfileinfo, (ReportProgressDelegate)progressView);

                    case MarksExportFormat.Csv:
                    case MarksExportFormat.Print:
                        // Only the CSV exporter receives the file list. The other exporters never
                        // see it. It also prints the list when given print settings.
                        return new CSVExporter(marksexportfileinfo, (ReportProgressDelegate)progressView, fileList);

                    case MarksExportFormat.TomTomGPX:
                        return new TomTomGpxEporter(marksexportfileinfo, (ReportProgressDelegate)progressView);

                    case MarksExportFormat.Gpx:
                        return new GpxExporter(marksexportfileinfo, (ReportProgressDelegate)progressView);

                    case MarksExportFormat.QvQMV:
                        return new QmvExporter(marksexportfileinfo, (ReportProgressDelegate)progressView);

                    default:
                        // No exporter writes this format: the destination reports it.
                        return new NotSupportedExporter(marksexportfileinfo);
                }
            }

            // Only a parameter that is not a MarksExportParameter returns null.
            return null;

        }  
        #endregion Methods 
    }
}
