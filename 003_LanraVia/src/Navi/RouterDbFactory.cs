using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Files;
using LanraVia.Navi.Profiles;

namespace LanraVia.Navi
{
    /// <summary>
    /// The routing data files (.qmr) of the offline router: those in the routing folder are
    /// offered; those still lying in the package folder are old copies to be deleted.
    /// </summary>
    public static class RouterDbFactory
    {
        public const string Extension = ".qmr";

        static string _routingRoot;
        static string _packageRoot;
        static IFileOperations _files;
        static List<string> _routerDbs = new List<string>();

        /// <summary>
        /// Raised when the set of routing files changed.
        /// </summary>
        public static event Action OnRouterDbsChanged;

        /// <summary>
        /// The version of the routing data the router reads.
        /// </summary>
        public static int FormatVersion { get; private set; }

        public static void Init(string routingRoot, string packageRoot, int formatVersion, IFileOperations files)
        {
            _routingRoot = routingRoot;
            _packageRoot = packageRoot;
            FormatVersion = formatVersion;
            _files = files;
            RefresRoutingFiles();
        }

        public static bool IsRouterDb(string file)
        {
            return !string.IsNullOrEmpty(file) && file.EndsWith(Extension, StringComparison.OrdinalIgnoreCase);
        }

        static List<string> Scan(string folder)
        {
            if (string.IsNullOrEmpty(folder) || _files == null)
                return new List<string>();
            return _files.GetFiles(folder, "*" + Extension, false, true).Select(f => f.LocalPathFile).OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>
        /// Reads the routing folder again and tells the listeners.
        /// </summary>
        public static void RefresRoutingFiles()
        {
            _routerDbs = Scan(_routingRoot);
            OnRouterDbsChanged?.Invoke();
        }

        public static void RefreshQmrList()
        {
            RefresRoutingFiles();
        }

        /// <summary>
        /// The routing files of the engine (only the offline engine has any).
        /// </summary>
        public static List<string> GetFiles(OptionFlags engine)
        {
            return engine == OptionFlags.Itinero4 ? new List<string>(_routerDbs) : new List<string>();
        }

        public static List<string> GetNames(OptionFlags engine)
        {
            return GetFiles(engine).Select(Path.GetFileNameWithoutExtension).ToList();
        }

        /// <summary>
        /// The routing file with the path or name; the fallback when there is none.
        /// </summary>
        public static string FindFile(string nameOrPath, OptionFlags engine, string fallback)
        {
            if (string.IsNullOrEmpty(nameOrPath))
                return fallback;
            string name = Path.GetFileNameWithoutExtension(nameOrPath);
            return GetFiles(engine).FirstOrDefault(f => string.Equals(f, nameOrPath, StringComparison.OrdinalIgnoreCase)
                || string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) ?? fallback;
        }

        /// <summary>
        /// Copies a routing file into the routing folder; false when it is none or the copy
        /// fails.
        /// </summary>
        public static Task<bool> Import(string file, ReportProgressDelegate progress = null)
        {
            return Task.Run(() =>
            {
                if (!IsRouterDb(file) || !File.Exists(file) || string.IsNullOrEmpty(_routingRoot))
                    return false;
                try
                {
                    progress?.Invoke(Path.GetFileName(file), eReportStatus.Running, 0);
                    Directory.CreateDirectory(_routingRoot);
                    File.Copy(file, Path.Combine(_routingRoot, Path.GetFileName(file)), true);
                    RefresRoutingFiles();
                    return true;
                }
                catch (IOException ex)
                {
                    progress?.Invoke(ex.Message, eReportStatus.Error, 0);
                    return false;
                }
            });
        }

        static List<string> OldFiles()
        {
            return string.Equals(_packageRoot, _routingRoot, StringComparison.OrdinalIgnoreCase) ? new List<string>() : Scan(_packageRoot);
        }

        /// <summary>
        /// True (with the question to ask) when old routing files lie in the package folder.
        /// </summary>
        public static bool CheckDeleteOldQmr(out string question)
        {
            var old = OldFiles();
            question = old.Count == 0 ? null : "Delete the old routing files?\n" + string.Join("\n", old.Select(Path.GetFileName));
            return old.Count > 0;
        }

        public static void DeleteOldQmr(out string result)
        {
            var old = OldFiles();
            foreach (var f in old)
                _files.DeleteToTrashbin(f);
            result = old.Count + " routing files deleted";
        }

        /// <summary>
        /// False (with the message to show) when there is no routing file at all.
        /// </summary>
        public static bool CheckIsThereAnyQmr(out string message)
        {
            message = _routerDbs.Count > 0 ? null : "No routing data file is installed.";
            return _routerDbs.Count > 0;
        }
    }
}
