using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using SQLite;
using LanraVia.Db.Statistic;
using LanraVia.Navi.Profiles;

namespace LanraVia.Db
{
    /// <summary>
    /// A route: its stations are RouteWaypoint records (IdParent = Id); the way the routing
    /// calculated is kept in Navitrack.
    /// </summary>
    public class Route : IMark, IMarkStyle, IStatistic
    {
        private string _styleExText;
        private MarkStyleEx _styleEx;

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed, Column("catid")]
        public int IdCat { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
        public string Comment { get; set; }
        public short Number { get; set; }
        public int Flags { get; set; }
        public string Source { get; set; }
        public string Summary { get; set; }
        public DateTime Datetime { get; set; }
        public string Symbol { get; set; }
        public int Size1 { get; set; }
        public int Size2 { get; set; }
        public int Color1 { get; set; }
        public int Color2 { get; set; }
        public int Flagstyle { get; set; }
        public bool Visible { get; set; } = true;
        public int Rating { get; set; }
        public DateTime? DateDeleted { get; set; }
        public double LengthMeters { get; set; }
        public double DurationSeconds { get; set; }
        public DateTime StartTime { get; set; }
        public int CountPoints { get; set; }
        public string LinksData { get; set; }
        public string StatisticsData { get; set; }
        public string ProfileData { get; set; }
        public byte[] NavitrackData { get; set; }
        public string StyleEx
        {
            get => _styleEx?.ToString() ?? _styleExText;
            set { _styleExText = value; _styleEx = null; }
        }

        [Ignore]
        public Links Links
        {
            get => Links.Parse(LinksData);
            set => LinksData = value?.ToString();
        }

        [Ignore]
        public MarkStyleEx MarkStyleEx
        {
            get => _styleEx ??= MarkStyleEx.Parse(_styleExText);
            set => _styleEx = value;
        }

        [Ignore]
        public Statistics Statistics
        {
            get => string.IsNullOrEmpty(StatisticsData) ? new Statistics() : JsonConvert.DeserializeObject<Statistics>(StatisticsData);
            set => StatisticsData = value == null ? null : JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// The routing profile (vehicle, fastest/shortest, options).
        /// </summary>
        [Ignore]
        public Profile Profile
        {
            get => string.IsNullOrEmpty(ProfileData) ? null : JsonConvert.DeserializeObject<Profile>(ProfileData);
            set => ProfileData = value == null ? null : JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// The calculated way, null while the route is not calculated. Kept as latitude,
        /// longitude and altitude of each point.
        /// </summary>
        [Ignore]
        public List<Trackpoint> Navitrack
        {
            get
            {
                if (NavitrackData == null)
                    return null;
                var result = new List<Trackpoint>();
                using (var reader = new BinaryReader(new MemoryStream(NavitrackData)))
                {
                    while (reader.BaseStream.Position < reader.BaseStream.Length)
                        result.Add(new Trackpoint { Pos = result.Count + 1, Lat = reader.ReadDouble(), Lon = reader.ReadDouble(), Alt = reader.ReadDouble() });
                }
                return result;
            }
            set
            {
                if (value == null)
                {
                    NavitrackData = null;
                    return;
                }
                var stream = new MemoryStream();
                using (var writer = new BinaryWriter(stream))
                {
                    foreach (IMarkPoint p in value)
                    {
                        writer.Write(p.Lat);
                        writer.Write(p.Lon);
                        writer.Write(p.Alt);
                    }
                }
                NavitrackData = stream.ToArray();
            }
        }

        [Ignore]
        public Route Clone
        {
            get
            {
                var result = (Route)MemberwiseClone();
                result.StyleEx = StyleEx;
                return result;
            }
        }

        IMark IMark.Clone => Clone;
    }
}
