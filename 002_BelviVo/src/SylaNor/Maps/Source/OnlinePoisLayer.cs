/*
 * Fetches points of interest from an online search service and prepares them for drawing. Idpvalue
 * gives the query area size, which is chosen once from the map item's URL and then cached.
 * GetServerPois runs one search for a tile area and category, then tags the result with that
 * request's tile key and icon. SavePoi sets each mark's symbol, sizes and label style, then hands
 * the whole batch to the POI renderer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Portal;
using SylaNor.Maps.World;

namespace SylaNor.Maps.Source
{
    public class OnlinePoisLayer : PoisLayer
    {
        /// <summary>
        /// Cached query size in degrees. A value of 0 means it has not been chosen yet, so Idpvalue
        /// computes it on its first call.
        /// </summary>
        private double _querySizeDegree;

        public OnlinePoisLayer()
        {

        }



        // querySizeDegree ==========================================================================
        protected override double Idpvalue(int aQueryTilesize)
        {
            if (_querySizeDegree == 0)
            {
                // The choice is a case-insensitive substring match on the URL: an "overpas." host
                // gets 1-degree queries, a "gisserver." host gets 45, and any other host gets 10.
                // The aQueryTilesize argument is not used.
                if (_mapItem.Url.ContainsCaseInvariant("overpas.")) _querySizeDegree = 1;
                else if (_mapItem.Url.ContainsCaseInvariant("gisserver.")) _querySizeDegree = 45;
                else _querySizeDegree = 10;
            }
            return _querySizeDegree;
        }

        // doMultiQuery -> SearchResults ==============================================================
        protected override async Task<SearchResults> GetServerPois(LocationArea tile1, string tilekey, int queryCnt, Category cat)
        {
            eSearchWhere searchwhere;
            // If Source is not a valid eSearchWhere name, TryParse leaves searchwhere at the
            // enum's default value and the search still runs with it.
            Enum.TryParse(_mapItem.Source, out searchwhere);
            var query = new SearchJob(searchwhere)
            {
                PointsInArea = tile1,
                MaxResults = 0, // ignore
                Key = cat.Key,
                Tag = Tuple.Create(tilekey, cat.Icon)
            };
            var found = await MultiSearch.AsyncSearchJob(query, null);

            found.Tag = query.Tag; // auch Ergebnisse für ein anderes URL-Tile können hier ankommen. deshalb zuordnen.
            return found;
        }

        protected override void SavePoi(IEnumerable<PoiMark> marks, Category cat, int queryCnt)
        {
            var marks1 = marks.ToList();

            // render
            foreach (var m in marks1)
            {
                // A mark at exactly 0,0 gets no styling, but it is still passed to the renderer
                // below with the others.
                if (m.Lat != 0 || m.Lon != 0)
                {
                    var um = (IMarkStyle)m;
                    var symbol = um.Symbol ?? "";
                    if (symbol.Contains("<svg")) // raw SVG, need to convert to BASE64:
                    {
                        um.Symbol = _renderThemeEx.MapsforgeLoadImageBase64(symbol); // image not found is OK
                    }
                    // Symbol fallback order is the converted server symbol first, then the
                    // category icon, which is also converted if it contains inline SVG.
                    if (string.IsNullOrEmpty(um.Symbol))
                    {
                        um.Symbol = cat.Icon;
                        if (um.Symbol.Contains("<svg")) // category-style may also include inline svg
                        {
                            um.Symbol = _renderThemeEx.MapsforgeLoadImageBase64(um.Symbol); // image not found is keep svgcode or name
                        }
                    }
                    // For example, an IconFactor of 1.5 gives 195 px symbols and a FontFactor of
                    // 1.2 gives 120 px text. The int cast drops any fraction.
                    um.Size1 = (int)(130 * _vmapSettings.IconFactor); // symbol px ZoomMarksFactor
                    um.Size2 = (int)(100 * _vmapSettings.FontFactor); // text px ZoomMarksFactor

                    um.Flagstyle = 3; // show label for all

                    // Every styled mark leaves this loop with Id 0.
                    if (m.Id != 0) m.Id = 0;
                }
            }
            _poisRenderer.fZW(marks1, cat.Key);
        }
    }
}
