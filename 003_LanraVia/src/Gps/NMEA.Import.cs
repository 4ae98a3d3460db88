using System.IO;
using LanraVia.Db;
using LanraVia.Db.Style;

namespace LanraVia.Gps
{
    public static partial class NMEA
    {
        /// <summary>
        /// The track of an NMEA log; null when it holds no position.
        /// </summary>
        public static TrackEx Import(Stream stream, string name)
        {
            var positions = ReadPositions(stream);
            if (positions.Count == 0)
                return null;

            var track = new Track { Name = name };
            track.SetDefaultStyle(false);
            var trackex = new TrackEx(track, null);
            foreach (var c in positions)
                trackex.Track.AddPoint(new Trackpoint { Lat = c.Latitude, Lon = c.Longitude, Alt = c.Altitude, Datetime = c.Datetime });
            return trackex;
        }
    }
}
