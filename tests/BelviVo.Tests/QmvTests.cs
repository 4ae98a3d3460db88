using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanraVia.Db;
using SQLite;
using LanraVia.Files;
using LanraVia.Qmv;
using Xunit;

namespace BelviVo.Tests
{
    public class QmvTests
    {
        const string Theme = @"<?xml version=""1.0""?>
<rendertheme xmlns=""http://mapsforge.org/renderTheme"" map-background=""#ff0000"">
  <rule e=""way"" k=""highway"" v=""primary|secondary"" zoom-min=""10"">
    <line stroke=""#00ff00"" stroke-width=""3"" stroke-dasharray=""5,2""/>
    <pathText k=""name"" font-size=""12"" fill=""#000000""/>
  </rule>
  <rule e=""node"" k=""amenity"" v=""cafe"">
    <symbol src=""file:/cafe.svg""/>
    <caption k=""name"" font-size=""10"" fill=""#112233""/>
  </rule>
</rendertheme>";

        [Fact]
        public void RenderThemeRulesMatchTheTagsOfTheMap()
        {
            var styles = new List<StyleTags>
            {
                new StyleTags { Id = 1, Tags = ",highway=primary," },
                new StyleTags { Id = 2, Tags = ",amenity=cafe,name=x," },
            };
            var theme = new RenderThemeEx(styles);
            theme.SetRenderTheme(new RenderTheme { Name = "t", Xml = Theme }, name => name == "/cafe.svg" ? new byte[] { 1, 2 } : null);

            Assert.Equal(unchecked((int)0xFFFF0000), theme.BackColor);
            Assert.Contains("highway", theme.MapsforgeAllKeys);

            var way = theme.GetStyleRender(new Line { StyleId = 1 });
            var line = way.Styles.Single(s => s.IsLine);
            Assert.Equal(unchecked((int)0xFF00FF00), line.Color);
            Assert.Equal(3, line.Size);
            Assert.Equal(new[] { 5, 2 }, line.Dashes);
            Assert.Equal(10, line.MinZoom);
            Assert.True(way.HasWayStyles && !way.HasAreas);

            var cafe = theme.GetStyleRender(new Poi { StyleId = 2 });
            Assert.True(cafe.HasNodeStyles);
            Assert.Equal(new byte[] { 1, 2 }, cafe.Styles.Single(s => s.IsPoi).Image);
            Assert.Equal("name", cafe.Styles.Single(s => s.IsLabel).K);

            Assert.True(theme.GetStyleRender(new Line { StyleId = 99 }).Unknown);
            Assert.True(theme.MapsforgeGetStyle("highway=track", "k").Unknown);
            Assert.Equal("AQI=", theme.MapsforgeLoadImageBase64("/cafe.svg"));
            Assert.Equal("bar.svg", theme.MapsforgeLoadImageBase64("bar.svg"));
        }

        [Fact]
        public void LabelsComeFromTheTags()
        {
            var poi = new Poi { Label = "Cafe X", Info = "amenity=cafe,opening_hours=8-18" };
            Assert.Equal("8-18", QmvHelper.GetLabelK(poi, "opening_hours"));
            Assert.Equal("Cafe X", QmvHelper.GetLabelK(poi, "name"));
            Assert.Null(QmvHelper.GetLabelK(poi, "ref"));

            var points = new ListLatLon();
            for (int i = 0; i <= 10; i++)
                points.Add(new LatLon { Lat = 48, Lon = 11 + i * 0.001f });
            points.Reduce(0.0035, 0.0035, out int removed);
            Assert.Equal(new[] { 11f, 11.004f, 11.008f, 11.01f }, points.Select(p => (float)System.Math.Round(p.Lon, 3)));
            Assert.Equal(7, removed);
        }

        [Fact]
        public void VectorMapsStoreAndFindTheirObjects()
        {
            string file = Path.Combine(Path.GetTempPath(), "core-" + Guid.NewGuid().ToString("N") + ".qmv");
            try
            {
                using (var map = new VectorMap(new SQLiteConnectionEx(file, false, true)))
                {
                    map.CreateNew(new MapItem());
                    var road = new Line { Id = 1, StyleId = 1, Label = "Main road", Info = "highway=primary" };
                    road.LatLons.AddRange(new[] { new LatLon { Lat = 48.0f, Lon = 11.0f }, new LatLon { Lat = 48.1f, Lon = 11.2f } });
                    map.AddLine(road, 10, 18);
                    map.AddPoi(new Poi { Id = 2, StyleId = 2, Lat = 48.05, Lon = 11.1, Z = 14, Label = "Cafe", Info = "amenity=cafe,website=http://cafe.example" });
                    map.AddTile(new Tile { Id = 3, StyleId = 3, Left = 11, Right = 12, Top = 49, Bottom = 48, Bitmap = new byte[] { 9 }, Boundingbox = new BoundingBox { Z0 = 8, Z1 = 12 } });
                    map.FinalizeNewMap(new List<StyleTags> { new StyleTags { Id = 1, Tags = "highway=primary" }, new StyleTags { Id = 2, Tags = "amenity=cafe" } }, null, false);
                }

                using (var map = new VectorMap(new SQLiteConnectionEx(file, true)))
                {
                    map.OpenForRead(null, null);
                    Assert.NotNull(map.Map);
                    Assert.True(map.HasTiles);
                    Assert.Equal("amenity=cafe", map.GetStyle(2).Tags);

                    var lines = map.GetLinesInArea(48.2, 48.09, 11.3, 11.15, 12, false, null, true).ToList();
                    Assert.Equal("Main road", lines.Single().Label);
                    Assert.Equal(2, lines[0].LatLons.Count);
                    Assert.Empty(map.GetLinesInArea(48.2, 48.09, 11.3, 11.15, 8, false, null, true));
                    Assert.Empty(map.GetLinesInArea(47.9, 47.8, 11.3, 11.15, 12, false, null, true));

                    var cafes = map.GetStylePoiFilter(new LanraVia.Portal.Category { Key = "amenity" }, null);
                    Assert.Equal(new[] { 2 }, cafes);
                    Assert.Single(map.GetPoisInArea(48.1, 48.0, 11.2, 11.0, 15, cafes));
                    Assert.Empty(map.GetPoisInArea(48.1, 48.0, 11.2, 11.0, 13, cafes));
                    Assert.Equal(14, map.GetPoisMinLayer(cafes));
                    Assert.Equal("http://cafe.example", map.GetUrlItem(map.GetPoisInArea(48.1, 48.0, 11.2, 11.0, 15, null)[0]));

                    Assert.Single(map.GetTilesIntersectingArea(48.5, 48.4, 11.6, 11.5, 10, true));
                    Assert.Empty(map.GetTilesIntersectingArea(48.5, 48.4, 11.6, 11.5, 14, true));
                    Assert.Single(map.GetCloseLinesAsync(48.05, 11.1, 12, 0.01, null).Result);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
