/*
 * Matches DEMs found by a portal search around the current map centre against the local DEM list,
 * and reads map information from a DEM file. For each search result, its UID name is looked up in
 * LocalDemManager.Dems. A match only has its display name refreshed. Otherwise the portal map item
 * is fetched and a DEM is requested from its URL. GetDemMapInfo takes untyped arguments and casts
 * them to a path string and a progress callback.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Dems;
using LanraVia.Portal;
using BelviVo;
using BelviVo.Database;
using Wj;

namespace SylaNor.Maps.Dems
{
    public class DemManager
    {
        public static async Task SyncPortalDemsAsync(ReportProgressDelegate reportprogress = null)
        {
            // This search is outside the try block, so a failed search ends the whole sync.
            var results = await QvxApp.ConnectionManager.SearchAsync(SJ0.Q903(130094), null,
                QvxApp.MainWindow.Map.Center.Latitude, QvxApp.MainWindow.Map.Center.Longitude);
            foreach (var item in results.Marks)
            {
                var uid = UID.Create(item as IMarkEx).Name;
                // Results whose UID name contains this substring are skipped entirely.
                if (uid.Contains(SJ0.Q903(30569))) continue;
                var localDem = LocalDemManager.Dems.Find(m => m.Uid == uid);
                // A DEM already held locally is not fetched again.
                if (localDem != null)
                {
                    localDem.Name = (item as IMark).Name;
                    continue;
                }

                // A failure for one result is reported and the loop goes on to the next result.
                try
                {
                    var mapItem = await QvxApp.ConnectionManager.GetMapItemAsync((item as IMarkEx).Mark, MapType.Portal);
                    {
                        var dem = (await QvxDemWms.GetDEM(mapItem.Url));
                    }
                }
                catch (Exception ex)
                {
                    reportprogress?.Invoke(ex.Message, eReportStatus.Failed);
                }
            }
        }

        public static MapItem GetDemMapInfo(object path, object reportprogress)
        {
            MapItem mapItem = null;
            // Unlike in SyncPortalDemsAsync, this callback is called with no null check, so a
            // callback must be given.
            var report = (ReportProgressDelegate)reportprogress;
            // The reader is disposed on leaving this block, even if reporting throws.
            using (LanraVia.Dems.IDemReader reader = DemTools.CreateDemReader((string)path))
            {
                {
                    report(SJ0.Q903(130094) + Path.GetFileName((string)path), eReportStatus.Working);
                    mapItem = reader.MapInfo;
                    report("", eReportStatus.Success);
                }
            }

            return mapItem;
        }
    }
}
