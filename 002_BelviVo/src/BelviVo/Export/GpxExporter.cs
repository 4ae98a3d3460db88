/*
 * Writes the selected marks to a GPX file at the path held by the export parameters, using
 * GpxManager. It offers no export options beyond an empty label, and it sets up the file dialog
 * for GPX export.
 */
namespace BelviVo.Export
{
    #region Using directives

   using System.IO;
using System.Threading.Tasks;


   using Eto.Forms;

   using LanraVia;
   using LanraVia.Db;
   using LanraVia.Export;
   using LanraVia.Localization;
   using LanraVia.Xml;

   #endregion

   public class GpxExporter : IDbExportDestination
   {
      private MarksExportParameter _parameter;

      private ReportProgressDelegate _progress;

      public GpxExporter(MarksExportParameter parameter, ReportProgressDelegate progress)
      {
         _parameter = parameter;
         _progress = progress;
      }

      public async Task Export(Selection selection, object moreparameter)
      {
         // File.Create overwrites any existing file at that path. If moreparameter is not a
         // Func<string,string>, the as cast passes null to GpxManager.
         using (var stream = File.Create(_parameter.File))
            new GpxManager().Export(stream, selection, QvxApp.NameVersion, true, moreparameter as System.Func<string,string>);
      }

      public Control CreateOptionsControl()
      {
         return new Label();
      }

      public UI.Xplorer.Dialogs.FileDialogPurpose FileDialogPurpose
      {
         get { return UI.Xplorer.Dialogs.FileDialogPurpose.ExportGpx; }
      }
   }
}
