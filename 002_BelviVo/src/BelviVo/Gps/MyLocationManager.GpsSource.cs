/*
 * Places the device's GPS position on the map as a waypoint in the my-locations table, and picks
 * which GPS data provider to use for positioning. The waypoint method reuses the map's GPS-flagged
 * location or creates one, saves the table and opens its detail dialog. Provider selection runs
 * through fixed fallbacks and hands the winner to GpsReceived.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using LanraVia.Geo;
using System.Runtime.CompilerServices;
using BelviVo;
using BelviVo.Settings;
using BelviVo.UI;
using LanraVia.Db;
using LanraVia.Gps;
using BelviVo.Gps;
using BelviVo.UI.Xplorer;
using LanraVia.Localization;
using ZensaLix.Usb;

namespace BelviVo.Gps
{
    public partial class MyLocationManager
    {
        /// <summary>
        /// Moves the first map location flagged IsGps, and creates a new one only when no such
        /// location exists and the table lookup returned a table.
        /// </summary>
        public async void MoveCursorToGpsLocation(Coordinate newlocation) {
            var waypoint = Map.Current.Locations.FirstOrDefault(x=>x.IsGps);
            var table = DefaultDbs.GetTable(DefaultDbs.TableType.MyLocations); 

            // Awaited before any mark is added or saved.
            await QvxApp.DatabaseFactory.CheckStandardDbAndTable(new WaypointEx(new Waypoint()),DefaultDbs.DbType.MyLocations, table);

            if (waypoint == null && table != null)
            {
                waypoint = new Waypoint(null, table.Name, AppResources.NewMarkHintLocation, newlocation, table.Id,true);
                table.AddNewMark(waypoint);
            }
            else waypoint.Location = newlocation;


            table.SaveChanges();
            QvxApp.XplorerManager.InfoDialogs.CreateDetail(new WaypointEx(waypoint));
        }


        /// <summary>
        /// Priority order: a pending resume provider, the selected GPS device's provider, the
        /// provider named in settings, the first connected provider, then any provider.
        /// </summary>
        async Task SwitchForPositioning()
        {
            IGpsDataProvider gps = null;

            if (_resumeGps != null)
            {
                gps = _resumeGps;
                // Cleared so the resume provider is taken only once.
                _resumeGps = null;
            }

            if (gps == null)
            {
                var providers = QvxApp.DeviceManager.GetProviders(Capabilities.SmartphoneSensors);

                if (QvxApp.CommandManager.Selection != null && QvxApp.CommandManager.Selection.IsGpsDevice)
                    gps = providers.FirstOrDefault(x => x == QvxApp.CommandManager.Selection.MarkExFirstItem.ExternalDataProvider());

                if (gps == null && QvxApp.Settings.Gps.CurrentGpsOnlineDeviceName != null)
                    gps = providers.FirstOrDefault(x => x.Name == QvxApp.Settings.Gps.CurrentGpsOnlineDeviceName);

                if (gps == null) gps = providers.FirstOrDefault(x => x.IsConnected);

                if (gps == null) gps = providers.FirstOrDefault();
            }

            if (gps != null)
            {
                GpsReceived(gps);
            }
            else
            {
                ShowError(ErrorMessages.NoGpsDataProvider);

                // With no provider found, the device list is refreshed after the error, and
                // awaited only if the task is still running.
                var e = QvxApp.DeviceManager.Refresh();
                if (!e.IsCompleted) await e;
            }
        }
    }        
}
