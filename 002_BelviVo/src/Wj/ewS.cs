/*
 * Exposes a SQLite point-of-interest database, opened through PoiManager, as an IPoiSource. The
 * constructor opens the database and reads the "type" row of its metadata table, and construction
 * fails unless that value is "diritem" or "geoinfo". That stored type then chooses the sort order
 * for list queries and the stored procedure for map queries. Categories and the render theme are
 * each loaded once, on first use, and cached. The theme is what ToWp uses to name marks and give
 * them a symbol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using LanraVia.Qmv;
using LanraVia.Db;
using LanraVia.Pois;
using LanraVia.Portal;
using System.Drawing;
using SylaNor.Maps.Source;
using LanraVia;
using LanraVia.Geo;
using BelviVo.Renderthemes;

namespace Wj {
    public class ewS : IPoiSource 
    {
        /// <summary>
        /// Holds the MapItem passed to the constructor; it is cast back to read its Name when the
        /// render theme is resolved.
        /// </summary>
        object themeid;

        /// <summary>
        /// Once construction succeeds, this holds the metadata type ("diritem" or "geoinfo"), not
        /// the database name passed in.
        /// </summary>
        string database;

        /// <summary>
        /// Viewmodel must be assigned before CheckMapType runs, because the check queries its
        /// connection.
        /// </summary>
        public  ewS(LanraVia.Db.MapItem Memoryitem, string database) {
            this.database = "";
            Viewmodel = PoiManager.GetOrCreatePoiDb(database);
            this.themeid = Memoryitem;
            this.CheckMapType();
        }

        private void CheckMapType() 
        {
            try {
                // If there is no "type" row, First throws, and the catch below rewraps that
                // failure.
                var q = ((SQLite.SQLiteConnectionEx)((ViewModel)Viewmodel).GetConenction()).Query<MetadataRow>("select name, value from metadata", false);
                this.database = q.First(m => m.name == "type").value;
                if (this.database != "diritem" && this.database != "geoinfo") {
                    throw new Exception("Wrong map type: " + this.database);
                }
            }
            catch (Exception ex) {
                // Every failure, including a wrong type, is rethrown with only its message kept,
                // prefixed by "warning" and a newline.
                throw new Exception("warning " + Environment.NewLine + ex.Message);
            }
        }


        object renderthemeEx;

        /// <summary>
        /// Resolved on first access from the map item's name and cached in renderthemeEx.
        /// </summary>
        RenderThemeEx RenderthemeAsEx {
            get {
                if (renderthemeEx == null)
                    renderthemeEx = RenderThemeFactory.GetCustomRenderTheme(((LanraVia.Db.MapItem)themeid).Name);
                return (RenderThemeEx)renderthemeEx;
            }
        }


        readonly bool defaultPoiCategories = true;
        public bool DefaultPoiCategories {
            get {
                return this.defaultPoiCategories;
            }
        }

        List<LanraVia.Portal.Category> poiCategory6;
        /// <summary>
        /// Built once from the category tree. If the root row has id 1, its children (parent 1)
        /// become the categories, and each Key joins their own children's ids, e.g. "5,6,7". A
        /// category with no children gets an empty Key.
        /// </summary>
        public List<LanraVia.Portal.Category> PoiCategories {
            get {
                if (this.poiCategory6 == null) {
                    var categories = ((ViewModel)Viewmodel).GetConenction().QueryVec<MapsforgePoisVectorMapSource.poi_categories>("select * from poi_categories").ToList();
                    var root = categories.Find(s => s.parent == 0);

                    var categories2 = categories.Where(s2 => s2.parent == root.id).ToList();
                    this.poiCategory6 = categories2.Select(p => new LanraVia.Portal.Category {
                        Key = string.Join(",", categories.Where(s => s.parent == p.id).Select(s => s.id.ToString())),
                        Label = IdToName(p.name),
                        Icon = "⧞",
                    }).ToList();
                }

                return this.poiCategory6;
            }
        }

        string IdToName(string name) {

            // For "Gasthaus / Inn", German UI gives "Gasthaus" and otherwise "Inn". Any parts
            // after the second are ignored.
            string[] transname = name.Split('/');
            if (transname.Length < 2)
                return name.Trim();
            else if (HelperX.IsGerman) {
                return transname[0].Trim();
            }
            else
                return transname[1].Trim();
        }

        readonly Dictionary<PoiGroup, string> poiGroupKeys;

        public Dictionary<PoiGroup, string> PoiGroupKeys {
            get {
                return this.poiGroupKeys;
            }
        }


        public RenderThemeEx RenderthemeEx { get; set; } = default;

        public ViewModel Viewmodel {
            get;
            private set;
        } = default;


        /// <summary>
        /// Changes and returns the same instance. Name is always overwritten, but Symbol and
        /// Flagstyle are set only when a primary style matched.
        /// </summary>
        public LanraVia.Db.IMark ToWp(LanraVia.Db.IMark info) {
            LanraVia.Db.IMark gs4WP = info;
            SingleStyle singleStyle = default;
            SingleStyle secondStyle;
            string name;
            MapsforgeHelpers.GetStyles(MapsforgeHelpers.ParseTags(info.Info), RenderthemeAsEx, out singleStyle, out secondStyle, out name, 0f);
            gs4WP.Name = name;
            if (singleStyle != null) {
                (gs4WP as IMarkStyle).Symbol = singleStyle.Image.ArrayToBase64String();
                (gs4WP as IMarkStyle).Flagstyle = 1;
            }
            return gs4WP;
        }

        public void GetQueryParams(string range, out string Columns, out string Conditions, out string OrderBy) {
            Columns = "location,ele,time,comment";
            // For range "1 2,3 4,1 2", the condition reads
            // Within(location,GeomFromText('POLYGON((1 2,3 4,1 2))'))=1. An empty range adds no
            // condition.
            Conditions = !string.IsNullOrEmpty(range) ? string.Format("Within(location,{0})=1", (object)("GeomFromText('POLYGON((" + EscapeLiteral(range) + "))')")) : string.Empty;
            if (this.database == "diritem")
                OrderBy = "rowid ASC, " + Columns;
            else if (this.database == "geoinfo")
                OrderBy = "rowid ASC";
            else
                OrderBy = string.Format("rowid ASC, '{0}'", this.database);
        }

        /// <summary>
        /// Entries 0 to 3 must be boxed doubles, or the casts throw. Entry 4 is quoted as a SQL
        /// string literal.
        /// </summary>
        public string GetMapQuery(string columns, object[] propertyValues) {
            string query = "";
            if (this.database == "diritem")
                query = string.Format((string)"CALL draw_pois_bbox({0}, {1},{2},{3},'{4}' )",
                    Units.FormatDouble5US((double)propertyValues[0]),
                    Units.FormatDouble5US((double)propertyValues[1]),
                    Units.FormatDouble5US((double)propertyValues[2]),
                    Units.FormatDouble5US((double)propertyValues[3]),
                    EscapeLiteral(propertyValues[4])
                    );
            else if (this.database == "geoinfo")
                query = string.Format((string)"CALL draw_geoinfo_bbox({0}, {1},{2},{3},'{4}' )",
                    Units.FormatDouble5US((double)propertyValues[0]),
                    Units.FormatDouble5US((double)propertyValues[1]),
                    Units.FormatDouble5US((double)propertyValues[2]),
                    Units.FormatDouble5US((double)propertyValues[3]),
                    EscapeLiteral(propertyValues[4])
                    );
            else
                query = "";

            return query;
        }

        private static string EscapeLiteral(object value) {
            // A null value formats to an empty string. Doubling single quotes keeps the value
            // inside its quoted literal.
            return string.Format("{0}", value).Replace("'", "''");
        }

        public object GetListIcon(string Info) {
            // Reads the settable RenderthemeEx property, not the theme that is resolved and cached
            // on demand.
            return MapsforgeHelpers.GetIcon(Info, RenderthemeEx, 16);
        }

        /// <summary>
        /// Receives the rows of the metadata query, matched to its columns by property name.
        /// </summary>
        public class MetadataRow {
            public string name { get; set; }

            public string value { get; set; }

        }

    }
}
