using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BelviVo.Search;
using BelviVo.UI.Xplorer;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Search;
using SQLite;
using Xunit;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace BelviVo.Tests
{
    public class BelviVoTests
    {
        [Fact]
        public void AColumnOfTheMarksAltitudeSortsByItInMemory()
        {
            using (PackagesTests.MenuPlatform.WithHandlers().Context)
            {
                var column = (PresenterExtensions.PresenterGridColumn)PresenterExtensions.AltitudeColumn;
                column.SortIndicatorAscending();
                var results = new[] { 300.0, 100.0, 200.0 }.Select(alt => new SearchTreeGridItem(new WaypointEx(new Waypoint { Name = "w", Alt = alt })));
                Assert.Equal(new[] { 100.0, 200.0, 300.0 }, column.OrderBySource(results).Select(i => ((Waypoint)i.Mark).Alt));
                Assert.Equal("", column.OrderByClause());
            }
        }

        [Fact]
        public void ExplorerColumnsLoadWithOwnListsForProjectFoldersAndLinks()
        {
            // The start builds the explorer, which loads the column lists of every datatype.
            Assert.Null(Xunit.Record.Exception(() => ListColumns.Load(null)));
        }

        [Fact]
        public async Task AutoMapSearchFindsTheMapsAtThePosition()
        {
            string file = Path.Combine(Path.GetTempPath(), "maps" + Guid.NewGuid().ToString("N") + ".db");
            using (var db = new ViewModel(new SQLiteConnectionEx(file, false, true)))
            {
                int cat = db.GetOrCreateCategorieId("Maps", eDatatypes.Map);
                foreach (var (name, north, west, south, east) in new[] { ("Innsbruck", 47.3, 11.3, 47.2, 11.5), ("Alps", 48.0, 6.0, 44.0, 16.0), ("Hamburg", 53.7, 9.8, 53.4, 10.3) })
                    db.SaveMap(new MapItem { Name = name, IdCat = cat, AreaNorth = north, AreaWest = west, AreaSouth = south, AreaEast = east });

                var worker = new Worker(null, null, new() { db }, db, 0, null, null, new Coordinate(47.26, 11.39), false);
                var parameter = SearchParameter.AutoMap;
                parameter.Where = SearchParameter.eWhere.Database;
                await worker.Run(parameter, false);
                Assert.Equal(new[] { "Innsbruck", "Alps" }, worker.Results.Marks.Select(m => m.Name));

                // A search by name still finds a map elsewhere.
                parameter.TextToSearch = "Hamburg";
                await worker.Run(parameter, false);
                Assert.Equal("Hamburg", worker.Results.Marks.Single().Name);
            }
            File.Delete(file);
        }

        [Fact]
        public void ACapturedProcessWritingMuchOutputIsWaitedForToItsEnd()
        {
            string output = null, error = null;
            var run = Task.Run(() => Helper.RunProcess("sh", out output, out error, "-c \"head -c 300000 /dev/zero; head -c 300000 /dev/zero >&2\"", true, true));

            Assert.True(run.Wait(30000));
            Assert.Equal(0, run.Result);
            Assert.Equal((300000, 300000), (output.Length, error.Length));
        }
    }
}
