using System;
using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// A waypoint: a named point with its style. A waypoint whose source is the web address of a
    /// live server is a location shared by someone else.
    /// </summary>
    public partial class Waypoint : IMark, IMarkPoint, IMarkStyle
    {
        private string _styleExText;
        private MarkStyleEx _styleEx;

        public Waypoint()
        {
        }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed, Column("catid")]
        public int IdCat { get; set; }
        public virtual string Name { get; set; }
        public virtual string Info { get; set; }
        public int Flags { get; set; }
        public string Source { get; set; }
        public string Summary { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public double Alt { get; set; }
        public double Depth { get; set; }
        public DateTime Datetime { get; set; }
        public string Symbol { get; set; }
        public int Size1 { get; set; }
        public int Size2 { get; set; }
        public int Color1 { get; set; }
        public int Color2 { get; set; }
        public int Flagstyle { get; set; }
        public string StyleEx
        {
            get => _styleEx?.ToString() ?? _styleExText;
            set { _styleExText = value; _styleEx = null; }
        }
        public string LinksData { get; set; }
        public int Rating { get; set; }
        public DateTime? DateDeleted { get; set; }
        /// <summary>
        /// The last status text of a shared location.
        /// </summary>
        public string SharedStatus { get; set; }

        [Ignore]
        public int Pos { get; set; }
        [Ignore]
        public int IdParent { get; set; }
        [Ignore]
        public double Course { get; set; }
        [Ignore]
        public double Speed { get; set; }
        [Ignore]
        public double TotalMeters { get; set; }
        [Ignore]
        public double TotalSeconds { get; set; }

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
        public bool IsSharedLocation => Source != null && Source.Contains("://");

        [Ignore]
        public Waypoint Clone
        {
            get
            {
                var result = (Waypoint)MemberwiseClone();
                result.StyleEx = StyleEx;
                return result;
            }
        }

        IMark IMark.Clone => Clone;

        /// <summary>
        /// The waypoint as a station of a route.
        /// </summary>
        [Ignore]
        public RouteWaypoint ToRwp => new RouteWaypoint
        {
            Name = Name,
            Info = Info,
            Lat = Lat,
            Lon = Lon,
            Alt = Alt,
            Datetime = Datetime,
            Symbol = Symbol,
            Links = Links
        };
    }
}
