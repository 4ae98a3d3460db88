/*
 * Sends map data to the Google Earth desktop client and moves the map to a location taken from the
 * clipboard. Both exports wrap marks in a Selection and pass it to Export, which writes a KML temp
 * file and launches the client on it. The three event handlers just forward to these methods, and
 * every path reads _mapControl.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Eto.Drawing;
using Eto.Forms;
using QvLoc.Resources;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Maps;
using LanraVia.Xml;

namespace BelviVo.UI.Map
{
    /// <summary>
    /// 
    /// Google Earth functions
    /// 
    /// </summary>
    public partial class GoogleEarth
    {
        private IMapControlQvm3 _mapControl;

        public StatusButtonEx ExportCursor { get; private set; }
        public StatusButtonEx ExportMarks { get; private set; }
        public StatusButtonEx ImportView { get; private set; }

        void ExportCursorLocation()
        {
            // The cursor position becomes a single new mark, with null for the other three
            // arguments.
            Waypoint wp = _mapControl.CursorLocation.ToWp();
            Export(new Selection(DbHelper.NewMarkEx(wp, null, null, null)));
        }

        void ExportLoadedMarks()
        {
            // Waypoints, traces and routes go into one list, in that order, so a single KML file
            // holds all loaded marks.
            List<IMarkEx> waypoints = _mapControl.GetLoadedMarks(EnumsConsts.eDatatypes.Waypoint);
            waypoints.AddRange(_mapControl.GetLoadedMarks(EnumsConsts.eDatatypes.Trace));
            waypoints.AddRange(_mapControl.GetLoadedMarks(EnumsConsts.eDatatypes.Route));
            Export(new Selection(waypoints));
        }

        void ImportCursorFromClipboard()
        {
            Coordinate cord = null;
            // On failure the map stays unchanged and only an information message is shown.
            if (Coordinatesystems.TryParse(Clipboard.Instance.Text, ref cord))
            {
                _mapControl.CursorLocation = cord;
                _mapControl.Center = cord;
            }
            else
            {
                Helper.Message(AppResources.GECopyFirst, MessageBoxType.Information);
            }
        }

        void Export(Selection selection)
        {
            const string helpAddress = "http://help.example/kb/googleerd";

            // The temp file is created empty with a unique name, filled by KmlManager and handed
            // to the client; it is not deleted here.
            string tempFile = System.IO.Path.GetTempFileName();

            try
            {

                new KmlManager().Export(tempFile, selection, QvxApp.NameVersion);

                string erdPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"Google\Google Earth\client\googleearth.exe");
                // Only this fixed Program Files path is checked; throwing sends the missing-client
                // case into the same catch as export errors.
                if (!File.Exists(erdPath))
                {
                    throw new Exception(AppResources.GENotInstalled + Environment.NewLine + erdPath);
                }

                Helper.RunProcess(erdPath, tempFile);
            }
            catch (Exception ex)
            {
                // Choosing Yes opens the help address.
                if (Helper.MessageBoxShowYesNo("Error while exporting Google Earth:" + Environment.NewLine +
                               Environment.NewLine + ex.Message + Environment.NewLine +
                               Environment.NewLine + AppResources.HelpPageTitle + ":" + Environment.NewLine +
                               helpAddress, null, MessageBoxDefaultButton.Yes))
                {
                    Helper.OpenWiki(helpAddress);
                }
            }
        }

        /// <summary>
        /// Nothing is awaited, so the handler runs synchronously.
        /// </summary>
        async void ExportViewCursor(object sender, EventArgs e)
        {
            ExportCursorLocation();
        }

        async void ExportMarksView(object sender, EventArgs e)
        {
            ExportLoadedMarks();
        }

        async void ImportViewCursor(object sender, EventArgs e)
        {
            ImportCursorFromClipboard();
        }
    }
}
