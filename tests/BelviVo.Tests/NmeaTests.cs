using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Gps;
using Microsoft.Win32.SafeHandles;
using ZensaLix.Usb;
using Xunit;

namespace BelviVo.Tests
{
    public class NmeaTests
    {
        const string Rmc = "$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A\r\n";
        const string Gga = "$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47\r\n";

        [DllImport("libc")] static extern int posix_openpt(int flags);
        [DllImport("libc")] static extern int grantpt(int fd);
        [DllImport("libc")] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);

        class Port : IDevice
        {
            public string Name { get; set; }
            public object Source { get; set; }
            public DeviceType Devicetype { get; set; }
        }

        /// <summary>
        /// The GPS device: a pseudo terminal whose far end the receiver opens as its serial port
        /// (name, baud, poll delay in ms); the test writes the device's sentences into the near end.
        /// </summary>
        sealed class PtyGps : IDisposable
        {
            readonly FileStream _master;
            public readonly string Port;

            public PtyGps()
            {
                int fd = posix_openpt(0x102);
                grantpt(fd);
                unlockpt(fd);
                Port = Marshal.PtrToStringAnsi(ptsname(fd));
                _master = new FileStream(new SafeFileHandle(fd, true), FileAccess.Write, 1);
            }

            /// <summary>
            /// Sends the text every 20 ms until the task is done.
            /// </summary>
            public async Task SendUntil(string text, Task done)
            {
                byte[] bytes = Encoding.ASCII.GetBytes(text);
                for (int i = 0; i < 500 && !done.IsCompleted; i++)
                {
                    _master.Write(bytes, 0, bytes.Length);
                    _master.Flush();
                    await Task.WhenAny(done, Task.Delay(20));
                }
                Assert.True(done.IsCompleted);
            }

            public void Dispose() => _master.Dispose();
        }

        static NMEAReceiver On(string port) => new NMEAReceiver(new Port { Name = port, Source = port, Devicetype = DeviceType.Com });

        [Fact]
        public async Task ReceiverFindsNmeaOnItsPortAndPassesThePositionsOn()
        {
            QvxApp.Settings ??= new Settings.Settings();
            using var gps = new PtyGps();
            var receiver = new NMEAReceiver(new Port { Name = "gps", Source = gps.Port + ",4800,20", Devicetype = DeviceType.Com });

            var check = receiver.CheckCapabilities();
            await gps.SendUntil("hello, world\r\n", check);
            Assert.Equal(Capabilities.None, await check);
            check = receiver.CheckCapabilities();
            await gps.SendUntil(Rmc, check);
            Assert.Equal(Capabilities.LivePosition, await check);
            // The GPS button (F4) takes the providers with this capability (DeviceManager.GetProviders).
            Assert.True(receiver.Capabilities.HasFlag(Capabilities.SmartphoneSensors));
            Assert.Equal("NMEA at gps", receiver.Name);

            var positions = new ConcurrentQueue<Coordinate>();
            var both = new TaskCompletionSource<bool>();
            var offline = new TaskCompletionSource<bool>();
            receiver.OnGpsLocationChanged += c =>
            {
                positions.Enqueue(c);
                if (positions.Select(p => p.Altitude).Distinct().Count() == 2)
                    both.TrySetResult(true);
            };
            receiver.OnGpsStatusChanged += s =>
            {
                if (s == "Offline")
                    offline.TrySetResult(true);
            };
            receiver.GpsOnlineActive = true;
            await gps.SendUntil(Rmc + Gga, both.Task);
            receiver.GpsOnlineActive = false;
            Assert.Same(offline.Task, await Task.WhenAny(offline.Task, Task.Delay(10000)));

            Assert.Equal("Offline", receiver.StatusText);
            var rmc = positions.First(p => p.Altitude == 0);
            Assert.Equal((48.1173, 11.516667), (Math.Round(rmc.Latitude, 6), Math.Round(rmc.Longitude, 6)));
            Assert.Equal(new DateTime(1994, 3, 23, 12, 35, 19, DateTimeKind.Utc), rmc.Datetime);
            // GGA has no date: the receiver stamps it with the time of arrival.
            var gga = positions.First(p => p.Altitude == 545.4);
            Assert.InRange(gga.Datetime, DateTime.Now.AddMinutes(-1), DateTime.Now);
        }

        [Fact]
        public void ReceiversOnTheSamePortAreNotAddedTwice()
        {
            var found = new List<IGpsDataProvider> { On("COM10"), LocationSimulator.Instance };

            Assert.False(NMEAReceiver.CheckNoDoubleCom(found, On("com10")));
            Assert.True(NMEAReceiver.CheckNoDoubleCom(found, On("COM1")));
            Assert.True(NMEAReceiver.CheckNoDoubleCom(found, LocationSimulator.Instance));
        }
    }
}
