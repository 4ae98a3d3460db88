using System;
using System.Collections.Generic;
using LanraVia.Db;
using LanraVia.Navi;

namespace LanraVia
{
    /// <summary>
    /// What differs between the platforms and hosts the library runs in: the OS, the host
    /// program, its data folder and the factory of the offline router.
    /// </summary>
    public static class PlatformDependant
    {
        public enum HostApp
        {
            Dorvafen,
            Erx
        }

        public enum OS
        {
            Windows,
            Android
        }

        public static OS OS_Platform { get; set; } = OS.Windows;

        public static bool IsAndroid => OS_Platform == OS.Android;

        public static HostApp Host { get; set; }

        public static bool IsERX => Host == HostApp.Erx;

        public static bool IsDORVAFEN { get; set; }

        public static string AppNameShort { get; set; }

        /// <summary>
        /// The folder under which the program keeps its data.
        /// </summary>
        public static string AppDataRootFolder { get; set; }

        /// <summary>
        /// Whether the edition may write into databases.
        /// </summary>
        public static bool WriteableDbs { get; set; }

        public static bool IsAdminTesting { get; set; }

        /// <summary>
        /// Makes the offline navigation of a route with its directions.
        /// </summary>
        public static Func<object, List<RouteWaypoint>, INavi> CreateQmrNavi { get; set; }
    }
}
