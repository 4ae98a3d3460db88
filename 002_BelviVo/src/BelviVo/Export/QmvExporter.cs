/*
 * Builds a vector map database file from the selected marks. It creates one map item named after
 * the target file, adds each mark at the chosen minimum level, then finalizes the map with
 * progress reporting. The options control lets the user set that minimum level and an info text.
 * Export reads both from fields, so the options must be set before Export runs.
 */
namespace BelviVo.Export
{
#region Using directives

using System;
using System.IO;
using System.Threading.Tasks;

using Eto.Drawing;
using Eto.Forms;


using LanraVia;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia.Localization;
using LanraVia.Qmv;

using BelviVo.UI;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;

#endregion

   public class QmvExporter : IDbExportDestination
   {
      private MarksExportParameter _parameter;

      private ReportProgressDelegate _progress;

      /// <summary>
      /// Static, so the level chosen in one options control carries over to every exporter instance
      /// and to later exports; it starts at 5.
      /// </summary>
      private static int _minLevel = 5;

      /// <summary>
      /// Stays null until the info textbox reports a new value.
      /// </summary>
      private string _info;

      public QmvExporter(MarksExportParameter parameter, ReportProgressDelegate progress)
      {
         _parameter = parameter;
         _progress = progress;
      }

      public async Task Export(Selection selection, object moreparameter)
      {
         // For a target such as trip.qmv, the map item is named trip and its Url becomes trip.gpx.
         string name = Path.GetFileNameWithoutExtension(_parameter.File);

         MapItem mapitem = new MapItem();
         mapitem.Name = name;
         mapitem.Info = _info;
         mapitem.Source = "marks";
         mapitem.Flags = 1;
         mapitem.Crypted_1 = false;
         mapitem.Datetime = System.DateTime.UtcNow;
         mapitem.Layer = 99;
         mapitem.Url = mapitem.Name + ".gpx";

         // Removing an existing file first keeps the new map from being written into an earlier
         // file's contents.
         if(File.Exists(_parameter.File))
            File.Delete(_parameter.File);

         VectorMap vmap = new VectorMap(new SQLite.SQLiteConnectionEx(_parameter.File, false, true));

         vmap.CreateNewWithMarkex(mapitem, true);

         foreach (IMarkEx mark in selection)
         {
            byte[] image = null;
            // Waypoints are stored with their style rendered as a PNG bitmap; every other mark
            // goes through AddMarkex without an image.
            if (mark is WaypointEx)
            {
                var style = mark.Mark as IMarkStyle;
                image = QvxApp.StyleFactory.GetBitmap(style, 0, "gif").ToByteArray(ImageFormat.Png);
                vmap.AddWaypoint(mark.Mark as Waypoint, image, _minLevel);
            }
            else
               vmap.AddMarkex(mark, _minLevel);

         }
         // Finalizing comes before Dispose because it still works on the open map.
         vmap.FinalizeNewMapWithMarkex(_progress, true);
         vmap.Dispose();
      }

      public Control CreateOptionsControl()
      {
         // The stepper allows levels 0 to 18 in steps of 1 and starts at the current static level.
         LabelNumericStepper minlevelpicker = new LabelNumericStepper(AppResources.MinLevelLabel, _minLevel, 0, 18, 1, 80);
         minlevelpicker.OnNewValue += (a) => _minLevel = (int)minlevelpicker.Value;

         var info = new LabelTextbox(AppResources.InfoLabel, String.Empty, 80);
         info.OnNewValue += a => _info = info.Text;

         var middle = StandardLayouts.VerticalMargin(minlevelpicker, StandardLayouts.ToBottomCenter(info));

         middle.HorizontalContentAlignment = HorizontalAlignment.Stretch;
         GroupBox group = new GroupBox { Text = ":" + AppResources.AppBarOptionsText };
         group.Content = middle;

         return group;
      }

      public UI.Xplorer.Dialogs.FileDialogPurpose FileDialogPurpose
      {
         get { return UI.Xplorer.Dialogs.FileDialogPurpose.ExportMapQmv; }
      }

   }
}
