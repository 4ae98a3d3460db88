using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using LanraVia.Live.Ftp;

namespace Wj
{
    /// <summary>
    /// One FTP session of the server vw2: commands arrive on the control connection, files move
    /// over a passive data connection, all paths lie below the root folder.
    /// </summary>
    public class xwL : xwo
    {
        private readonly string _root;
        private string _current = "/";
        private string _renameFrom;
        private TcpListener _passive;

        public event FileAddedDelegate OnFileAdded;

        public event FileDeletedDelegate OnFileDeleted;

        public event MessageDelegate OnMessage;

        public xwL(string root)
        {
            _root = Path.GetFullPath(root);
        }

        protected override cwn D1qm(string line)
        {
            return new cwn(line);
        }

        protected override void k15U()
        {
            OnMessage?.Invoke("FTP: " + GetRemoteAddress());
            g1q1(new HwP(220, "Ready"));
            d1q0();
        }

        protected override HwP e15E(cwn request)
        {
            try
            {
                switch (request.Command)
                {
                    case "USER":
                        return new HwP(331, "Password please");
                    case "PASS":
                        return new HwP(230, "Logged in");
                    case "SYST":
                        return new HwP(215, "UNIX Type: L8");
                    case "NOOP":
                    case "MODE":
                    case "STRU":
                    case "TYPE":
                    case "OPTS":
                        return new HwP(200, "OK");
                    case "FEAT":
                        return new HwP(211, "No features");
                    case "PWD":
                    case "XPWD":
                        return new HwP(257, "\"" + _current + "\"");
                    case "CWD":
                        return ChangeFolder(request.Argument);
                    case "CDUP":
                        return ChangeFolder("..");
                    case "PASV":
                        return Passive();
                    case "LIST":
                    case "NLST":
                        return List(request.Command == "NLST");
                    case "RETR":
                        return Send(request.Argument);
                    case "STOR":
                        return Receive(request.Argument);
                    case "DELE":
                        return Delete(request.Argument);
                    case "MKD":
                        Directory.CreateDirectory(ToLocal(request.Argument));
                        return new HwP(257, "\"" + ToVirtual(request.Argument) + "\" created");
                    case "RMD":
                        Directory.Delete(ToLocal(request.Argument));
                        return new HwP(250, "Removed");
                    case "SIZE":
                        return new HwP(213, new FileInfo(ToLocal(request.Argument)).Length.ToString(CultureInfo.InvariantCulture));
                    case "RNFR":
                        _renameFrom = ToLocal(request.Argument);
                        return new HwP(350, "Ready for RNTO");
                    case "RNTO":
                        return Rename(request.Argument);
                    case "QUIT":
                        return new HwP(221, "Bye", true);
                    default:
                        return new HwP(502, "Not implemented");
                }
            }
            catch (Exception ex)
            {
                return new HwP(550, ex.Message);
            }
        }

        /// <summary>
        /// The virtual path of an argument, relative to the current folder unless it starts with
        /// a slash; ".." never climbs above the root.
        /// </summary>
        private string ToVirtual(string argument)
        {
            string path = argument.StartsWith("/") ? argument : _current.TrimEnd('/') + "/" + argument;
            var parts = new System.Collections.Generic.List<string>();
            foreach (string part in path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (part == "..")
                {
                    if (parts.Count > 0)
                    {
                        parts.RemoveAt(parts.Count - 1);
                    }
                }
                else if (part != ".")
                {
                    parts.Add(part);
                }
            }
            return "/" + string.Join("/", parts);
        }

        private string ToLocal(string argument)
        {
            string relative = ToVirtual(argument).TrimStart('/').Replace('/', Path.DirectorySeparatorChar);
            return relative.Length == 0 ? _root : Path.Combine(_root, relative);
        }

        private HwP ChangeFolder(string argument)
        {
            if (!Directory.Exists(ToLocal(argument)))
            {
                return new HwP(550, "No such folder");
            }
            _current = ToVirtual(argument);
            return new HwP(250, "\"" + _current + "\"");
        }

        private HwP Passive()
        {
            _passive?.Stop();
            IPAddress address = ((IPEndPoint)JJf().Client.LocalEndPoint).Address;
            _passive = new TcpListener(address, 0);
            _passive.Start();
            int port = ((IPEndPoint)_passive.LocalEndpoint).Port;
            byte[] ip = address.MapToIPv4().GetAddressBytes();
            return new HwP(227, string.Format(CultureInfo.InvariantCulture, "Entering Passive Mode ({0},{1},{2},{3},{4},{5})", ip[0], ip[1], ip[2], ip[3], port / 256, port % 256));
        }

        /// <summary>
        /// Announces the transfer on the control connection, then runs it over the data
        /// connection the client opens.
        /// </summary>
        private HwP Transfer(Action<Stream> transfer)
        {
            if (_passive == null)
            {
                return new HwP(425, "Use PASV first");
            }
            byte[] opening = Encoding.GetBytes((string)new HwP(150, "Opening data connection") + Line);
            RJg().Write(opening, 0, opening.Length);
            using (TcpClient data = _passive.AcceptTcpClient())
            using (NetworkStream stream = data.GetStream())
            {
                transfer(stream);
            }
            _passive.Stop();
            _passive = null;
            return new HwP(226, "Transfer complete");
        }

        private HwP List(bool namesOnly)
        {
            string folder = ToLocal(".");
            var lines = new StringBuilder();
            foreach (string entry in Directory.GetDirectories(folder).Concat(Directory.GetFiles(folder)))
            {
                string name = Path.GetFileName(entry);
                if (namesOnly)
                {
                    lines.Append(name);
                }
                else if (Directory.Exists(entry))
                {
                    lines.AppendFormat(CultureInfo.InvariantCulture, "drwxr-xr-x 1 ftp ftp {0,12} {1:MMM dd HH:mm} {2}", 0, Directory.GetLastWriteTime(entry), name);
                }
                else
                {
                    var info = new FileInfo(entry);
                    lines.AppendFormat(CultureInfo.InvariantCulture, "-rw-r--r-- 1 ftp ftp {0,12} {1:MMM dd HH:mm} {2}", info.Length, info.LastWriteTime, name);
                }
                lines.Append("\r\n");
            }
            byte[] bytes = Encoding.UTF8.GetBytes(lines.ToString());
            return Transfer(stream => stream.Write(bytes, 0, bytes.Length));
        }

        private HwP Send(string argument)
        {
            string path = ToLocal(argument);
            if (!File.Exists(path))
            {
                return new HwP(550, "No such file");
            }
            return Transfer(stream =>
            {
                using (FileStream file = File.OpenRead(path))
                {
                    file.CopyTo(stream);
                }
            });
        }

        private HwP Receive(string argument)
        {
            string path = ToLocal(argument);
            HwP reply = Transfer(stream =>
            {
                using (FileStream file = File.Create(path))
                {
                    stream.CopyTo(file);
                }
            });
            if (reply.Code == 226)
            {
                OnFileAdded?.Invoke(path);
            }
            return reply;
        }

        private HwP Delete(string argument)
        {
            string path = ToLocal(argument);
            if (!File.Exists(path))
            {
                return new HwP(550, "No such file");
            }
            File.Delete(path);
            OnFileDeleted?.Invoke(path);
            return new HwP(250, "Deleted");
        }

        private HwP Rename(string argument)
        {
            if (_renameFrom == null)
            {
                return new HwP(503, "RNFR first");
            }
            string to = ToLocal(argument);
            if (Directory.Exists(_renameFrom))
            {
                Directory.Move(_renameFrom, to);
            }
            else
            {
                File.Move(_renameFrom, to);
                OnFileDeleted?.Invoke(_renameFrom);
                OnFileAdded?.Invoke(to);
            }
            _renameFrom = null;
            return new HwP(250, "Renamed");
        }

        protected override void Dispose(bool disposing)
        {
            _passive?.Stop();
            _passive = null;
            base.Dispose(disposing);
        }
    }
}
