using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BelviVo.Search;
using LanraVia.Db;
using LanraVia.Search;
using Xunit;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace BelviVo.Tests
{
    [Collection("Db")]
    public class SelectionTests : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "seltests" + Guid.NewGuid().ToString("N"));
        private readonly ViewModel _vm;

        public SelectionTests()
        {
            var ops = new LocalDbOperations(_home, Path.Combine(_home, "Db"), Path.Combine(_home, "Cache"), null, null);
            _vm = ops.OpenDatabase(Path.Combine(_home, "Db", "Tours" + FileExtensions.Wj), false, eDatatypes.None, true);
        }

        public void Dispose()
        {
            _vm.Dispose();
            if (Directory.Exists(_home))
                Directory.Delete(_home, true);
        }

        private async Task<TrackEx> SavedTrack(string a_name, int a_points)
        {
            var trackex = new TrackEx(new Track { Name = a_name, IdCat = _vm.GetOrCreateCategorieId("Tours", eDatatypes.Track) }, _vm);
            for (int i = 0; i < a_points; i++)
                trackex.AddPoint(new Trackpoint { Lat = 47 + i * 0.01, Lon = 11 }, -1);
            await trackex.Save(true);
            return trackex;
        }

        [Fact]
        public async Task KindTestsTellWhatTheRecordsAre()
        {
            var sel = new Selection(new WaypointEx(new Waypoint { Name = "a" }, null)) { new WaypointEx(new Waypoint { Name = "b" }, null) };
            Assert.True(sel.IsWaypoints && sel.IsBasicDatabaseMark && sel.IsNewMark && sel.IsAllSameDatatype);
            Assert.False(sel.IsSingle || sel.IsTracks || sel.IsMixed);
            Assert.Equal(eDatatypes.Waypoint, sel.Datatype);
            Assert.Equal("2 Waypoints", sel.ToString());

            var track = await SavedTrack("Loop", 2);
            sel.Add(track);
            Assert.True(sel.IsMixed && sel.HasTracksOrRoutesOrWps);
            Assert.Equal(eDatatypes.None, sel.Datatype);
            Assert.False(sel.IsWaypoints);

            var single = new Selection(track);
            Assert.True(single.IsSingleTrack && single.IsWritable && single.HasClassification());
            Assert.False(single.IsNewMark);
            Assert.Equal("Loop", single.ToString());

            var table = new Selection(track.Parent());
            Assert.True(table.IsSingleCategorie && table.IsBasicDatabaseMarkCategories);
            Assert.False(table.IsBasicDatabaseMark);
            Assert.Equal(eDatatypes.Track, table.CategorieDatatype);
        }

        [Fact]
        public async Task ParentGoesFromPointToRecordToTableToDatabase()
        {
            var track = await SavedTrack("Ridge", 3);
            var point = new TrackpointEx(track.Points[1], track);

            var parent = new Selection(point).Parent;
            Assert.Same(track, parent.MarkExFirstItem);
            var table = parent.Parent;
            Assert.Equal("Tours", table.DestCategorie.Name);
            var database = table.Parent;
            Assert.True(database.IsSingleDatabase);
            Assert.Equal(_vm.Path, database.MarkFirstItem.Source);
            Assert.True(database.Parent.IsSingleFolder);

            Assert.True(point.IsChildOf(database.MarkExFirstItem));
            Assert.False(database.MarkExFirstItem.IsChildOf(point));
            Assert.True(new Selection(point).HasParent);
        }

        [Fact]
        public async Task DeleteRemovesRecordsWithPointsAndRestoreWritesThemBack()
        {
            var track = await SavedTrack("Gone", 3);
            var wpex = new WaypointEx(new Waypoint { Name = "Also gone", IdCat = _vm.GetOrCreateCategorieId(null, eDatatypes.Waypoint) }, _vm);
            await wpex.Save(false);
            int trackId = track.Mark.Id;
            var sel = new Selection(track) { wpex };

            Assert.True(sel.Delete());
            Assert.Null(_vm.GetMark(trackId, eDatatypes.Track));
            Assert.Null(_vm.GetMark(wpex.Mark.Id, eDatatypes.Waypoint));
            Assert.Empty(_vm.GetChildren<Trackpoint>(trackId));

            sel.Restore();
            Assert.Equal("Gone", _vm.GetMark(trackId, eDatatypes.Track).Name);
            Assert.Equal(3, _vm.GetChildren<Trackpoint>(trackId).Count);
            Assert.NotNull(_vm.GetMark(wpex.Mark.Id, eDatatypes.Waypoint));
        }

        [Fact]
        public async Task NormalDeleteMovesToTheTrashBinWhichRestoresAndEmpties()
        {
            int cat = _vm.GetOrCreateCategorieId(null, eDatatypes.Waypoint);
            var wps = new List<WaypointEx>();
            for (int i = 0; i < 4; i++)
            {
                wps.Add(new WaypointEx(new Waypoint { Name = "W" + i, IdCat = cat }, _vm));
                await wps[i].Save(false);
            }
            Assert.True(new Selection(wps.Take(2)).Delete(DeleteMode.Normal, null));

            async Task<List<IMarkEx>> Search(SearchParameter a_parameter)
            {
                var worker = new Worker(null, null, new List<ViewModel> { _vm }, null, 0, null, null, null, false);
                await worker.Run(a_parameter, false);
                return worker.Results.Marks;
            }
            var trash = await Search(SearchParameter.DeletedItems);
            Assert.Equal(new[] { "W0", "W1" }, trash.Select(m => m.Mark.Name).OrderBy(n => n));
            Assert.Equal(2, (await Search(SearchParameter.MyDataSmartSearch)).Count);
            var table = new BelviVo.UI.Xplorer.QueryCursor(null, System.Threading.CancellationToken.None);
            table.SetQuery<Waypoint>(_vm.GetConenction(), "Waypoint", cat, "catid=" + cat, "");
            Assert.Equal(2, table.Count);

            new Selection(trash.Where(m => m.Mark.Name == "W0")).Restore();
            Assert.Equal(3, (await Search(SearchParameter.MyDataSmartSearch)).Count);
            trash = await Search(SearchParameter.DeletedItems);
            Assert.True(new Selection(trash).Delete(DeleteMode.Permanent, null));
            Assert.Null(_vm.GetMark(wps[1].Mark.Id, eDatatypes.Waypoint));
            Assert.Empty(await Search(SearchParameter.DeletedItems));
            Assert.Equal(3, _vm.GetCategorieRecordsCount(eDatatypes.Waypoint, cat));
        }

        [Fact]
        public async Task DialogDeleteGoesToTheTrashBinOutOfTheCountAndUndoBringsItBack()
        {
            int cat = _vm.GetOrCreateCategorieId(null, eDatatypes.Waypoint);
            var wp = new WaypointEx(new Waypoint { Name = "Back", IdCat = cat }, _vm);
            await wp.Save(false);
            await new WaypointEx(new Waypoint { Name = "Kept", IdCat = cat }, _vm).Save(false);
            var sel = new Selection(wp);
            Assert.True(sel.Delete(DeleteMode.DeleteFile, null));
            var worker = new Worker(null, null, new List<ViewModel> { _vm }, null, 0, null, null, null, false);
            await worker.Run(SearchParameter.DeletedItems, false);
            Assert.Equal("Back", Assert.Single(worker.Results.Marks).Mark.Name);
            Assert.Equal(1, _vm.GetCategorieRecordsCount(eDatatypes.Waypoint, cat));

            sel.Restore();
            Assert.Equal(2, _vm.GetCategorieRecordsCount(eDatatypes.Waypoint, cat));
        }

        [Fact]
        public async Task DeletingPointsTakesThemOutOfTheirTrack()
        {
            var track = await SavedTrack("Shorter", 3);
            var sel = new Selection(track.Points.Take(2).Select(p => new TrackpointEx(p, track)));
            Assert.True(sel.IsTrackpointOrRouteWp && sel.IsIMarkPoints);

            sel.Delete();
            var left = _vm.GetChildren<Trackpoint>(track.Mark.Id);
            Assert.Single(left);
            Assert.Equal(47.02, left[0].Lat, 6);

            sel.Restore();
            Assert.Equal(3, _vm.GetChildren<Trackpoint>(track.Mark.Id).Count);
        }

        [Fact]
        public async Task SelectionFileGoesIntoTheChosenTable()
        {
            string json = "[{\"Datatype\": 8, \"Mark\": {\"Name\": \"Summit\", \"Lat\": 47.42, \"Lon\": 10.98, \"Id\": 77}},"
                + " {\"Datatype\": 4, \"Mark\": {\"Name\": \"Way up\", \"Summary\": \"2 points\"}, \"Points\": [{\"Lat\": 47.40, \"Lon\": 10.97}, {\"Lat\": 47.42, \"Lon\": 10.98}]},"
                + " {\"Datatype\": 0}]";
            var sel = Selection.FromJson(json);
            Assert.Equal(2, sel.Count);
            Assert.True(sel.IsBasicDatabaseMarkNew);
            Assert.Equal("2 points", sel.JoinedSummary());

            var dest = new Selection(new CatEx(_vm.GetOrCreateCategorie("Imported", eDatatypes.Waypoint, out _), _vm));
            DefaultTables.AssignViewmodelAndCat(sel, dest);
            await sel.Save(true);

            var summit = _vm.FindFirstMark("Summit", eDatatypes.Waypoint, dest.DestCategorie.Id);
            Assert.NotNull(summit);
            Assert.NotEqual(77, summit.Id);
            var wayup = (Track)_vm.FindFirstMark("Way up", eDatatypes.Track, 0);
            Assert.Equal(_vm.GetOrCreateCategorie(eDatatypes.Track).Id, wayup.IdCat);
            Assert.Equal(2, _vm.GetChildren<Trackpoint>(wayup.Id).Count);
            Assert.False(new Selection(sel.MarkExFirstItem).IsNewMark);
        }

        [Fact]
        public async Task CombiningJoinsTracksInTheirTimeOrder()
        {
            var late = await SavedTrack("Afternoon", 2);
            var early = await SavedTrack("Morning", 3);
            early.Points.ForEach(p => p.Datetime = new DateTime(2023, 6, 1, 8, 0, 0));
            late.Points.ForEach(p => p.Datetime = new DateTime(2023, 6, 1, 14, 0, 0));
            await new Selection(late) { early }.CombineDataItem(XDisplay.AllObjectsSortedByAscenConst);

            var joined = _vm.GetChildren<Trackpoint>(early.Mark.Id);
            Assert.Equal(5, joined.Count);
            Assert.Equal(new[] { false, false, false, true, false }, joined.Select(p => p.Fp));
            Assert.Equal(2, early.Track.Count);
            Assert.Equal(2, new CatEx(_vm.GetCategorie(early.Mark.IdCat), _vm).GetAllItems().Count);
        }

        [Fact]
        public async Task ADetailsViewWithoutUnsavedEditsLetsItsDialogClose()
        {
            var details = (BelviVo.UI.Xplorer.DetailsControl)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(BelviVo.UI.Xplorer.DetailsControl));
            typeof(BelviVo.UI.Xplorer.DetailsControl).GetField("_selection", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(details, new Selection(await SavedTrack("Loop", 2)));
            Assert.False(await details.CheckDirtySavedCancel());
        }
    }
}
