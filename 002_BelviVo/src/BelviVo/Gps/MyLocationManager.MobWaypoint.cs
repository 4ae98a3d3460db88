/*
 * Adds GPS features to the location manager. It can restore the saved active route into
 * navigation, and it can show or hide the track log on the active map when that setting changes.
 * It also updates the center-location toolbar icon on the UI thread. To drop a waypoint at the
 * current position, it takes the current Location, names it, styles it, inserts it into the
 * user-input overlay table, and opens a detail dialog whose callback adds the waypoint to the map.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.IO;

using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Db.Filter;
using Eto.Drawing;
using Eto.Forms;
using ComparisonOp = LanraVia.Db.Filter.ComparisonOp;
using LanraVia.Geo;
using BelviVo.UI.Maps;
using STime = System.Diagnostics.Stopwatch;
using BelviVo.Settings;
using BelviVo.UI.Xplorer;
using ZensaLix.Usb;
using BelviVo.UI.Dialogs;
using BelviVo.UI;
using BelviVo.UI.Controls;
using BelviVo.UI.Icons;

namespace BelviVo.Gps
{
    public partial class MyLocationManager
    {
        /// <summary>
        /// True for any provider except the Windows location watcher and the location simulator.
        /// </summary>
        private static readonly Func<LanraVia.Gps.IGpsDataProvider, bool> IsDeviceGpsDataProvider =
            (g) => !(g is WindowsLocationWatcher) && !(g is LocationSimulator);

        public async void LoadActiveRoute()
        {
            string name;
            // Resolves the stored active-route UID through the database factory; a null result
            // means no navigation starts.
            var route = QvxApp.DatabaseFactory.CreateFromUid(LanraVia.Db.UID.Create(QvxApp.Settings.Navi.ActiveRouteUid, QvxApp.DatabaseFactory), out name);
            if (route != null)
                await NaviManagerCreate.NavigateToAsync(route, false);
        }

        public async void OnGpsSettingChanged(string setting)
        {
            // Only the track-log ShowInMap setting is handled; any other setting name is ignored.
            if (setting == nameof(BelviVo.Settings.GpsSettings.TracklogShowInMap))
            {
                // Both a track log and an active map instance are required; otherwise the setting
                // change does nothing here.
                if (TrackLog != null && ((BelviVo.UI.AllControls<BelviVo.UI.Maps.MapControlWithToolbar>)QvxApp.MapsManager).ActiveInstance != null)
                {
                    if (QvxApp.Settings.Gps.TracklogShowInMap)
                        await QvxApp.MapsManager.ActiveInstance._mapControlQvm3.AddMark(TrackLog);
                    else
                        QvxApp.MapsManager.ActiveInstance._mapControlQvm3.RemoveMark(TrackLog);
                }
            }
        }

        public void WhenGpsIconAndFormAndMapIsReady(string name)
        {
            // Invoke runs the icon assignment on the UI thread, so this can be called from a
            // non-UI thread.
            Eto.Forms.Application.Instance.Invoke(() => CenterLocatonCommand.Button.Image = IconFactory.GetToolbarDynamicIcon(name, 0, 2));
        }

        public async void CreateWaypointAtMyLocationAsync()
        {
            // Without a known position there is no coordinate for the waypoint, so it returns
            // silently.
            if (IsLocationUnknown())
                return;

            // Callback handed to the detail dialog; in name mode 1 the next-number counter
            // advances only when this callback runs.
            Action<LanraVia.Db.Selection> showInMap = (s) =>
            {
                QvxApp.MapsManager.Active.AddSelectionNow(s, Settings.MapSettings.ShowInMapParameters.JustAddToMapCurrent);
                if (QvxApp.Settings.Gps.MobNameMode == 1)
                    QvxApp.Settings.Gps.MobNameNextNumber++;
            };

            var wayPoint = new Waypoint();
            wayPoint.Coordinate = Location;
            wayPoint.Datetime = DateTime.UtcNow;
            // The name is set before styling and insertion, so the stored record carries it.
            await QvxApp.Settings.Gps.SetNewWpName(wayPoint);
            DefaultStyles.ApplyDefaultStyle(DefaultStyles.StyleTypes.Waypoint, wayPoint);
            var markEx = new WaypointEx(wayPoint, null);
            await QvxApp.DatabaseFactory.CreateAndInsert(markEx, DefaultDbs.DbType.UserInputs, DefaultDbs.GetTableName(DefaultDbs.TableType.Overlay));
            ((InfoDialogManager)QvxApp.XplorerManager.InfoDialogs).CreateDetail(markEx, showInMap, string.Empty, null, null, null);
        }
    }
}
