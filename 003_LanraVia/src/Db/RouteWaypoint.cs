using System;
using SQLite;
using LanraVia.Navi;

namespace LanraVia.Db
{
    /// <summary>
    /// A point of a route: a station the user set, or a shape point of the calculated way
    /// (EnumsConsts.RouteFlags.Shape).
    /// </summary>
    public partial class RouteWaypoint : IMark, IMarkPoint, IMarkStyle
    {
        private string _styleExText;
        private MarkStyleEx _styleEx;

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// The id of the route.
        /// </summary>
        [Indexed, Column("ParentId")]
        public int IdParent { get; set; }
        [Column("OrderNr")]
        public int Pos { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
        public int Flags { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public double Alt { get; set; }
        public double Depth { get; set; }
        public double Course { get; set; }
        public double Speed { get; set; }
        public DateTime Datetime { get; set; }
        public double TotalMeters { get; set; }
        public double TotalSeconds { get; set; }
        public eManeuver ManeuverType { get; set; }
        public string Symbol { get; set; }
        public int Size1 { get; set; }
        public int Size2 { get; set; }
        public int Color1 { get; set; }
        public int Color2 { get; set; }
        public int Flagstyle { get; set; }
        public bool Visible { get; set; } = true;
        public string LinksData { get; set; }
        public string StyleEx
        {
            get => _styleEx?.ToString() ?? _styleExText;
            set { _styleExText = value; _styleEx = null; }
        }

        [Ignore]
        public int IdCat { get => IdParent; set => IdParent = value; }
        [Ignore]
        public string Source { get; set; }
        [Ignore]
        public string Summary { get; set; }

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

        /// <summary>
        /// A station (set by the user), not a shape point of the calculated way.
        /// </summary>
        [Ignore]
        public bool IsRelevant => (Flags & (int)EnumsConsts.RouteFlags.Shape) == 0;

        /// <summary>
        /// A via point a Garmin device routes through without announcing it.
        /// </summary>
        [Ignore]
        public bool IsIntermediatePoint
        {
            get => (Flags & (int)EnumsConsts.RouteFlags.IntermediatePoint) != 0;
            set => SetFlag(EnumsConsts.RouteFlags.IntermediatePoint, value);
        }

        /// <summary>
        /// The start of a roundtrip: the route ends where it starts.
        /// </summary>
        [Ignore]
        public bool IsStartpointRoundtrip
        {
            get => (Flags & (int)EnumsConsts.RouteFlags.StartpointRoundtrip) != 0;
            set => SetFlag(EnumsConsts.RouteFlags.StartpointRoundtrip, value);
        }

        public void MakeStation()
        {
            SetFlag(EnumsConsts.RouteFlags.Shape, false);
        }

        private void SetFlag(EnumsConsts.RouteFlags a_flag, bool a_set)
        {
            if (a_set)
                Flags |= (int)a_flag;
            else
                Flags &= ~(int)a_flag;
        }

        [Ignore]
        public RouteWaypoint Clone
        {
            get
            {
                var result = (RouteWaypoint)MemberwiseClone();
                result.StyleEx = StyleEx;
                return result;
            }
        }

        IMark IMark.Clone => Clone;
    }
}
