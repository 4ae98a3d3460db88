using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Diagnose;
using LanraVia.Files;
using LanraVia.Localization;

namespace LanraVia.NetDrop
{
    /// <summary>
    /// Drops records and files between the program on several computers of the local network.
    /// While listening (the setting, which the worker keeps off without the licence) it answers
    /// the broadcast of a scan (UDP) and takes packages (TCP: the package as text, then the end of
    /// sending; the answer is the text of the import). Both use the same port.
    /// </summary>
    public class DropManager
    {
        public const int Port = 52841;

        private const string cAsk = "NETDROP?";
        private const string cAnswer = "NETDROP!";

        private readonly IWorkerPlatform _worker;
        private readonly IDiagnose _diagnose;
        private TcpListener _listener;
        private UdpClient _udp;
        private IPAddress _ip;
        private string _status;

        public DropManager(IWorkerPlatform a_worker, IDiagnose a_diagnose)
        {
            _worker = a_worker;
            _diagnose = a_diagnose;
            CheckStillSameIP();
        }

        public event StatusChangedDelegate OnWorkerStatusChanged;

        public bool WorkerActive => _listener != null;

        public string WorkerStatus => _status ?? AppResources.TextOffline;

        public object SettingsControl => _worker.SettingsControl();

        /// <summary>
        /// The devices the last scan found.
        /// </summary>
        public List<IExternalDataProvider> AvailableDevices { get; private set; } = new List<IExternalDataProvider>();

        /// <summary>
        /// Records of a database, or database files, go to a device the last scan found.
        /// </summary>
        public bool CanNetDrop(Selection a_selection)
        {
            return AvailableDevices.Count > 0 && a_selection != null && (a_selection.IsBasicDatabaseMark || a_selection.IsDbs);
        }

        /// <summary>
        /// Starts or stops listening as the settings say, and starts again on a new address of
        /// this computer.
        /// </summary>
        public void CheckStillSameIP()
        {
            bool listen = _worker.SettingsInstance?.Listening == true;
            var ip = listen ? LocalAddress() : null;
            if (WorkerActive && (!listen || !ip.Equals(_ip)))
                Stop();
            if (listen && !WorkerActive)
                Start(ip);
        }

        private void Start(IPAddress a_ip)
        {
            try
            {
                _ip = a_ip;
                _listener = new TcpListener(IPAddress.Any, Port);
                _listener.Start();
                _udp = new UdpClient(Port) { EnableBroadcast = true };
                _ = Task.Run(AcceptLoop);
                _ = Task.Run(AnswerLoop);
                SetStatus(_ip + ":" + Port);
            }
            catch (SocketException ex)
            {
                Stop();
                _diagnose?.AddEvent(nameof(DropManager), EventType.Error, ex.Message);
                SetStatus(ex.Message);
            }
        }

        private void Stop()
        {
            _listener?.Stop();
            _listener = null;
            _udp?.Dispose();
            _udp = null;
            SetStatus(null);
        }

        private void SetStatus(string a_status)
        {
            _status = a_status;
            OnWorkerStatusChanged?.Invoke(WorkerStatus);
        }

        private static IPAddress LocalAddress()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? IPAddress.Loopback;
        }

        private async Task AcceptLoop()
        {
            var listener = _listener;
            while (listener != null && ReferenceEquals(listener, _listener))
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Receive(client));
            }
        }

        private async Task Receive(TcpClient a_client)
        {
            using (a_client)
            using (var stream = a_client.GetStream())
            {
                string answer;
                try
                {
                    string json = await new StreamReader(stream, Encoding.UTF8).ReadToEndAsync();
                    string folder = Path.Combine(Path.GetTempPath(), nameof(NetDrop), Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(folder);
                    answer = await _worker.DoImport(DropPackage.FromJson(json, folder));
                }
                catch (Exception ex)
                {
                    _diagnose?.AddEvent(nameof(DropManager), EventType.Error, ex.Message);
                    answer = ex.Message;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "");
                await stream.WriteAsync(bytes, 0, bytes.Length);
            }
        }

        private async Task AnswerLoop()
        {
            var udp = _udp;
            byte[] answer = Encoding.UTF8.GetBytes(cAnswer + Environment.MachineName);
            while (udp != null && ReferenceEquals(udp, _udp))
            {
                try
                {
                    var request = await udp.ReceiveAsync();
                    if (Encoding.UTF8.GetString(request.Buffer) == cAsk)
                        await udp.SendAsync(answer, answer.Length, request.RemoteEndPoint);
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Asks the local network for listening devices (the answers of one and a half seconds).
        /// </summary>
        public async Task Scan(EnumsConsts.eDatatypes a_datatype)
        {
            var found = new List<IExternalDataProvider>();
            using (var udp = new UdpClient(0) { EnableBroadcast = true })
            {
                byte[] ask = Encoding.UTF8.GetBytes(cAsk);
                await udp.SendAsync(ask, ask.Length, new IPEndPoint(IPAddress.Broadcast, Port));
                var end = DateTime.UtcNow.AddSeconds(1.5);
                while (DateTime.UtcNow < end)
                {
                    var receive = udp.ReceiveAsync();
                    if (await Task.WhenAny(receive, Task.Delay(end - DateTime.UtcNow)) != receive)
                        break;
                    string text = Encoding.UTF8.GetString(receive.Result.Buffer);
                    var address = receive.Result.RemoteEndPoint.Address;
                    if (text.StartsWith(cAnswer) && !address.Equals(_ip) && !found.OfType<Device>().Any(d => d.Address.Equals(address)))
                        found.Add(new Device(this, address, text.Substring(cAnswer.Length)));
                }
            }
            AvailableDevices = found;
        }

        /// <summary>
        /// Sends the package to the address; the answer is the text of its import there.
        /// </summary>
        public static async Task<string> Send(IPAddress a_address, DropPackage a_package)
        {
            using (var client = new TcpClient())
            {
                await client.ConnectAsync(a_address, Port);
                var stream = client.GetStream();
                byte[] bytes = Encoding.UTF8.GetBytes(a_package.ToJson());
                await stream.WriteAsync(bytes, 0, bytes.Length);
                client.Client.Shutdown(SocketShutdown.Send);
                return await new StreamReader(stream, Encoding.UTF8).ReadToEndAsync();
            }
        }

        /// <summary>
        /// A computer of the network that listens for drops.
        /// </summary>
        public class Device : IExternalDataProvider
        {
            private readonly DropManager _manager;

            public Device(DropManager a_manager, IPAddress a_address, string a_name)
            {
                _manager = a_manager;
                Address = a_address;
                Name = a_name;
            }

            public IPAddress Address { get; }

            public string Name { get; set; }

            public Capabilities Capabilities => Capabilities.Send | Capabilities.SendWaypoints | Capabilities.SendRoutes | Capabilities.SendTracks;

            /// <summary>
            /// The text of the import there.
            /// </summary>
            public string LastAnswer { get; private set; }

            public async Task Send(List<IMarkEx> marks)
            {
                LastAnswer = await DropManager.Send(Address, new DropPackage { Sender = Environment.MachineName, Selection = new Selection(marks) });
            }

            public Task Remove(IMarkEx markex)
            {
                throw new NotSupportedException();
            }

            public Task<bool> Download(FileProperties file, string localpath)
            {
                return Task.FromResult(false);
            }

            public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
            {
                return _manager._worker.CreateSendParameterControl(_manager._worker.GetDestinationInfo(selection.Datatype));
            }
        }
    }
}
