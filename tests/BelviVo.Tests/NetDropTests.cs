using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.NetDrop;
using Xunit;

namespace BelviVo.Tests
{
    public class NetDropTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "netdrop" + Guid.NewGuid().ToString("N"));

        public NetDropTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private class Worker : IWorkerPlatform
        {
            public DropPackage Received;
            public DropSettings SettingsInstance { get; set; } = new DropSettings { Listening = true };
            public Task<string> DoImport(DropPackage package)
            {
                Received = package;
                return Task.FromResult(package.Sender + ": " + package.Selection.Count);
            }
            public string GetDestinationInfo(EnumsConsts.eDatatypes dt) => dt.ToString();
            public object CreateSendParameterControl(string text) => text;
            public object SettingsControl() => null;
        }

        private DropPackage Package()
        {
            var track = new TrackEx(new Track { Name = "Loop", Info = "two points" }, null);
            track.Points.Add(new Trackpoint { Lat = 47, Lon = 11 });
            track.Points.Add(new Trackpoint { Lat = 47.1, Lon = 11.1, Fp = true });
            string file = Path.Combine(_dir, "Notes.db");
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            var db = new FileEx(new FileItem { Name = "Notes.db", Source = file }, null, null);
            return new DropPackage { Sender = "pc1", Selection = new Selection(track) { db, new WaypointEx(new Waypoint { Name = "Hut", Lat = 46 }) } };
        }

        [Fact]
        public void PackageCarriesRecordsAndFiles()
        {
            string folder = Path.Combine(_dir, "in");
            Directory.CreateDirectory(folder);

            var back = DropPackage.FromJson(Package().ToJson(), folder);

            Assert.Equal("pc1", back.Sender);
            var track = back.Selection.OfType<TrackEx>().Single();
            Assert.Equal(("Loop", "two points", 0), (track.Mark.Name, track.Mark.Info, track.Mark.Id));
            Assert.Equal(2, track.Track.Count);
            Assert.Equal("Hut", back.Selection.OfType<WaypointEx>().Single().Mark.Name);
            var file = back.Selection.OfType<FileEx>().Single();
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file.Mark.Source));
            Assert.StartsWith(folder, file.Mark.Source);
        }

        [Fact]
        public async Task DroppedPackageReachesTheListeningWorker()
        {
            var worker = new Worker();
            var manager = new DropManager(worker, null);
            string status = null;
            manager.OnWorkerStatusChanged += s => status = s;
            Assert.True(manager.WorkerActive);

            string answer = await DropManager.Send(IPAddress.Loopback, Package());

            Assert.Equal("pc1: 3", answer);
            Assert.Equal(3, worker.Received.Selection.Count);
            worker.SettingsInstance.Listening = false;
            manager.CheckStillSameIP();
            Assert.False(manager.WorkerActive);
            Assert.Equal(manager.WorkerStatus, status);
        }
    }
}
