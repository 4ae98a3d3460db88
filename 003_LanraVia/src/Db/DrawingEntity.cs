using System;
using System.Collections.Generic;
using System.IO;
using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// An entity of a drawing: its type, style and points. The points are kept as latitude,
    /// longitude and altitude of each point in one column.
    /// </summary>
    public partial class DrawingEntity : IMark, IMarkStyle
    {
        private string _styleExText;
        private MarkStyleEx _styleEx;

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// The id of the drawing.
        /// </summary>
        [Indexed, Column("ParentId")]
        public int IdParent { get; set; }
        [Column("DrawingNr")]
        public int Pos { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
        public int Flags { get; set; }
        public DrawingEntityType EntityType { get; set; }
        /// <summary>
        /// The id of the way (of a vector map) the entity was taken from, 0 if none.
        /// </summary>
        public long WaysId { get; set; }
        public string Symbol { get; set; }
        public int Size1 { get; set; }
        public int Size2 { get; set; }
        public int Color1 { get; set; }
        public int Color2 { get; set; }
        public int Flagstyle { get; set; }
        public byte[] PointsData { get; set; }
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
        public Links Links { get; set; }

        [Ignore]
        public MarkStyleEx MarkStyleEx
        {
            get => _styleEx ??= MarkStyleEx.Parse(_styleExText);
            set => _styleEx = value;
        }

        /// <summary>
        /// The points of the entity.
        /// </summary>
        [Ignore]
        public List<Trackpoint> Points
        {
            get
            {
                var result = new List<Trackpoint>();
                if (PointsData == null)
                    return result;
                using (var reader = new BinaryReader(new MemoryStream(PointsData)))
                {
                    while (reader.BaseStream.Position < reader.BaseStream.Length)
                        result.Add(new Trackpoint { Pos = result.Count + 1, IdParent = Id, Lat = reader.ReadDouble(), Lon = reader.ReadDouble(), Alt = reader.ReadDouble() });
                }
                return result;
            }
            set
            {
                var stream = new MemoryStream();
                using (var writer = new BinaryWriter(stream))
                {
                    foreach (IMarkPoint p in value ?? new List<Trackpoint>())
                    {
                        writer.Write(p.Lat);
                        writer.Write(p.Lon);
                        writer.Write(p.Alt);
                    }
                }
                PointsData = stream.ToArray();
            }
        }

        [Ignore]
        public int CountPoints => PointsData == null ? 0 : PointsData.Length / (3 * sizeof(double));

        [Ignore]
        public DrawingEntity Clone
        {
            get
            {
                var result = (DrawingEntity)MemberwiseClone();
                result.StyleEx = StyleEx;
                return result;
            }
        }

        IMark IMark.Clone => Clone;
    }
}
