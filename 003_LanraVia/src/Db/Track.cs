using System;
using Newtonsoft.Json;
using SQLite;
using LanraVia.Db.Statistic;

namespace LanraVia.Db
{
    /// <summary>
    /// A track: its points are Trackpoint records (IdParent = Id). The statistic of the points is
    /// kept with the track.
    /// </summary>
    public class Track : IMark, IMarkStyle, IStatistic
    {
        private string _styleExText;
        private MarkStyleEx _styleEx;

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed, Column("catid")]
        public int IdCat { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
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
        public int AscentMeters { get; set; }
        public int DescentMeters { get; set; }
        public int AvgCadence { get; set; }
        public int Calories { get; set; }
        public string LinksData { get; set; }
        public string StatisticsData { get; set; }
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

        [Ignore]
        public Track Clone
        {
            get
            {
                var result = (Track)MemberwiseClone();
                result.StyleEx = StyleEx;
                return result;
            }
        }

        IMark IMark.Clone => Clone;
    }
}
