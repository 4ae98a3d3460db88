using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.Live
{
    /// <summary>
    /// A service that shares the positions of others (the server of a shared location, named in
    /// its source). The services' protocols are not part of the code: their requests are
    /// answered as not supported.
    /// </summary>
    public class LiveLocation
    {
        private LiveLocation(string a_source)
        {
            Source = a_source;
        }

        public string Source { get; }

        /// <summary>
        /// The server of a shared location.
        /// </summary>
        public static LiveLocation GetServer(string a_source)
        {
            return new LiveLocation(a_source);
        }

        /// <summary>
        /// The positions shared under the key.
        /// </summary>
        public static Task<List<Waypoint>> GetServer(eLiveLocationServer a_server, string a_key)
        {
            throw new NotSupportedException(a_server.ToString());
        }

        /// <summary>
        /// The key of a test account of the service; null when there is none.
        /// </summary>
        public static string GetTestId(eLiveLocationServer a_server, string a_name)
        {
            return null;
        }

        /// <summary>
        /// The form of the keys of the service, as a hint.
        /// </summary>
        public static string GetKeyHelp(eLiveLocationServer a_server)
        {
            return "";
        }

        /// <summary>
        /// Fetches the newest position of the shared location; false when it did not change.
        /// </summary>
        public Task<bool> UpdateWaypoint(WaypointEx a_waypoint, ReportProgressDelegate a_reportProgress)
        {
            a_reportProgress?.Invoke(new NotSupportedException().Message, eReportStatus.Error, 0);
            return Task.FromResult(false);
        }

        /// <summary>
        /// Fetches the positions of the shared location since the date into the track.
        /// </summary>
        public Task DownloadTrack(WaypointEx a_waypoint, TrackEx a_track, DateTime a_from, ReportProgressDelegate a_reportProgress)
        {
            a_reportProgress?.Invoke(new NotSupportedException().Message, eReportStatus.Error, 0);
            return Task.CompletedTask;
        }
    }
}
