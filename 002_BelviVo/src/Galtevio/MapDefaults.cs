/*
 * Seeds a map database with default tile-source entries, guarded by a counter stored in the Meta
 * table under the key "anzahl". For a new database it first creates the Meta and MapItem tables,
 * so the counter read that follows has a table to query. When the stored counter is below the seed
 * version, it looks up or creates categories by name, saves each MapItem with that category id,
 * and then writes the version back. Later calls then find the counter at 1 and add nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia;
using System.Net.Http;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Portal;
using BItem = LanraVia.Db.BItem;
using LanraVia.Qmv;
using LanraVia.Files;
using System.IO;
using System.IO.Compression;

namespace Galtevio
{
    public class MapDefaults
    {
        /// <summary>
        /// db must be a LanraVia.Db.ViewModel, since every use casts it and any other type throws
        /// InvalidCastException. applog is always set to null.
        /// </summary>
        public static void Setup(object db, bool newDb, out string applog)
        {
            // An out parameter must be assigned before the method returns, so it is set first.
            applog = null;
            if (newDb)
            {
                {
                    ((LanraVia.Db.ViewModel)db).CreateTable<LanraVia.Db.Meta>();
                }
                {
                    ((LanraVia.Db.ViewModel)db).CreateTable<LanraVia.Db.MapItem>();
                }
            }
            // If TryParse fails, for instance because the stored value is not an integer, cnt
            // becomes 0, which counts as "nothing seeded yet".
            int cnt;
            int.TryParse(LanraVia.Db.Meta.GetValue((LanraVia.Db.ViewModel)db, ("anzahl")), out cnt);
            bool changed = false;

            // All the default items below belong to this one version: a stored value of "0" or an
            // unparsable value gives 0 < 1 and seeds them, while "1" or higher skips all of them.
            int version = 1;
            if (cnt < version)
            {
                // The category id is fetched or created by name, and every MapItem in the next
                // blocks stores it in IdCat to join that category.
                int katInt = ((LanraVia.Db.ViewModel)db).GetOrCreateCategorieId(("Mapping"), (LanraVia.Db.EnumsConsts.eDatatypes.Other));
                {
                    LanraVia.Db.MapItem m = new LanraVia.Db.MapItem();
                    m.IdCat = katInt;
                    m.Name = ("World Mapbox");
                    m.Url = ("https://free.tilehosting.com/data/v3/{z}/{x}/{y}.pbf?key=YOUR_API_KEY");
                    m.Info = ("https://hub.mapbox.com/data/v3/{z}/{x}/{y}.pbf?key=YOUR_API_KEY");
                    m.Params = ("");((LanraVia.Db.ViewModel)db).SaveMap(m);
                }
                {
                    LanraVia.Db.MapItem m = new LanraVia.Db.MapItem();
                    m.IdCat = katInt;
                    m.Name = ("World Mapbox2");
                    m.Url = ("");
                    // Info is three lines joined with Environment.NewLine: a URL followed by two
                    // empty lines.
                    m.Info = string.Concat(new string[] { ("https://hub.mapbox.com/data/v3/{z}/{x}/{y}.pbf?key=YOUR_API_KEY"), Environment.NewLine, (""), Environment.NewLine, ("") });
                    m.Params = ("");
                    // Only this item sets an explicit zoom range, 0 to 18; the other items keep
                    // whatever MapItem defaults to.
                    m.MinZoomLevel = 0;
                    m.MaxZoomLevel = 18;
                    ((LanraVia.Db.ViewModel)db).SaveMap(m);
                }
                ((LanraVia.Db.ViewModel)db).SaveMap(new LanraVia.Db.MapItem() { IdCat = katInt, Name = ("Gray Random"), Url = ("https://www1.wms.nim.go.kr/basemap/wmts/mgray/{z}/{y}/{x}.png"), Info = ("From tiles.example/gray-color-tile.html"), Params = "", });

                // Each new category name gets its own id, so these entries are grouped apart from
                // the "Mapping" ones.
                int katOrtho = ((LanraVia.Db.ViewModel)db).GetOrCreateCategorieId(("AUS Orthophotos"), (LanraVia.Db.EnumsConsts.eDatatypes.Other));
                {
                    LanraVia.Db.MapItem m = new LanraVia.Db.MapItem();
                    m.IdCat = katOrtho;
                    m.Name = ("NSW Maps V2");
                    m.Url = ("https://maps.six.nsw.gov.au/arcgis/rest/services/sixmaps/LPI_Imagery_Best_VIS/MapServer/tile/{z}/{y}/{x}");
                    m.Info = ("AUS State");
                    m.Params = ("");((LanraVia.Db.ViewModel)db).SaveMap(m);
                }

                // The three items in this category share Layer 1000, the same Flags value, Url "-"
                // and the same Info layout; they differ in name and in the POI category list of
                // their VecmapSettings.
                int layer1 = ((LanraVia.Db.ViewModel)db).GetOrCreateCategorieId(("Layer 1 Background"), (LanraVia.Db.EnumsConsts.eDatatypes.Other));
                {
                    LanraVia.Db.MapItem m = new LanraVia.Db.MapItem();
                    m.IdCat = layer1;
                    m.Layer = 1000;
                    m.Name = ("Colored Background");
                    m.Info = string.Concat(new string[] { ("-"), Environment.NewLine, (""), Environment.NewLine, ("") });
                    m.Flags = 98304;
                    // Source stores the enum member's name as text, not its numeric value.
                    m.Source = LanraVia.Portal.eSearchWhere.LocalNetwork.ToString();
                    m.Url = ("-");
                    m.Vecmapsettings = new LanraVia.Qmv.VecmapSettings {VisiblePoiCategories = new List<String> {"Layer 1"}};
                    ((LanraVia.Db.ViewModel)db).SaveMap(m);
                }
                {
                    LanraVia.Db.MapItem m = new LanraVia.Db.MapItem();
                    m.IdCat = layer1;
                    m.Layer = 1000;
                    m.Name = ("Countries");
                    m.Info = string.Concat(new string[] { ("-"), Environment.NewLine, (""), Environment.NewLine, ("") });
                    m.Flags = 98304;
                    m.Source = LanraVia.Portal.eSearchWhere.LocalNetwork.ToString();
                    m.Url = ("-");
                    m.Vecmapsettings = new LanraVia.Qmv.VecmapSettings {VisiblePoiCategories = new List<String> {"Layer 2"}};
                    ((LanraVia.Db.ViewModel)db).SaveMap(m);
                }
                {
                    LanraVia.Db.MapItem m = new LanraVia.Db.MapItem();
                    m.IdCat = layer1;
                    m.Layer = 1000;
                    m.Name = ("");
                    m.Info = string.Concat(new string[] { ("-"), Environment.NewLine, (""), Environment.NewLine, ("") });
                    m.Flags = 98304;
                    m.Source = LanraVia.Portal.eSearchWhere.LocalNetwork.ToString();
                    m.Url = ("-");
                    m.Vecmapsettings = new LanraVia.Qmv.VecmapSettings {VisiblePoiCategories = new List<String> {"", "", "", "", "", ""}};
                    ((LanraVia.Db.ViewModel)db).SaveMap(m);
                }
                // The counter is moved to the version and flagged as changed, so Meta is written
                // only when seeding actually ran. If a SaveMap call throws before this point, the
                // counter is not stored, and the next call seeds again from the start.
                cnt = version;
                changed = true;
            }

            if (changed)
            {
                LanraVia.Db.Meta.SetValue((LanraVia.Db.ViewModel)db, ("anzahl"), cnt.ToString());
            }
        }
    }
}
