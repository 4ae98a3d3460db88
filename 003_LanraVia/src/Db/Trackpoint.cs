using System;
using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// A point of a track. Fp marks the first point of a new segment.
    /// </summary>
    public partial class Trackpoint : IMark, IMarkPoint
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// The id of the track.
        /// </summary>
        [Indexed, Column("ParentId")]
        public int IdParent { get; set; }
        [Column("OrderNr")]
        public int Pos { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public double Alt { get; set; }
        public double Depth { get; set; }
        public double Course { get; set; }
        public double Speed { get; set; }
        public DateTime Datetime { get; set; }
        public bool Fp { get; set; }
        public int HeartBeatsPerMinute { get; set; }
        public int StepsPerMinute { get; set; }
        public int Flags { get; set; }
        public string Info { get; set; }
        [Ignore]
        public double TotalMeters { get; set; }
        [Ignore]
        public double TotalSeconds { get; set; }

        [Ignore]
        public int IdCat { get => IdParent; set => IdParent = value; }
        [Ignore]
        public string Name { get => Pos.ToString(); set { } }
        [Ignore]
        public string Source { get; set; }
        [Ignore]
        public string Summary { get; set; }
        [Ignore]
        public Links Links { get; set; }

        [Ignore]
        public Trackpoint Clone => (Trackpoint)MemberwiseClone();

        IMark IMark.Clone => Clone;
    }
}
