using System;
using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// A photo: its file (Path, Filename), where and when it was taken, the place found for it
    /// and thumbnails in three sizes.
    /// </summary>
    public partial class Photo : IMark, IMarkPoint, IMarkStyle
    {
        /// <summary>
        /// The condition a search text adds for photos, {0} being the text: it is looked for in
        /// tags and places too.
        /// </summary>
        public static string SqlExtraSearch => " or (Tags like '%{0}%') or (City like '%{0}%') or (Country like '%{0}%') or (Continent like '%{0}%')";

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed, Column("catid")]
        public int IdCat { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
        public int Flags { get; set; }
        public string Source { get; set; }
        public string Summary { get; set; }
        public string Path { get; set; }
        public string Filename { get; set; }
        public string Drive { get; set; }
        public long SizeBytes { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public double Alt { get; set; }
        public double Depth { get; set; }
        public double Course { get; set; }
        public DateTime Datetime { get; set; }
        public string Symbol { get; set; }
        public int Size1 { get; set; }
        public int Size2 { get; set; }
        public int Color1 { get; set; }
        public int Color2 { get; set; }
        public int Flagstyle { get; set; }
        public string Tags { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string CountryCode { get; set; }
        public string Continent { get; set; }
        public string Exif { get; set; }
        public int Rating { get; set; }
        public DateTime? DateDeleted { get; set; }
        public byte[] Thumb32 { get; set; }
        public byte[] Thumb128 { get; set; }
        public byte[] Thumb512 { get; set; }
        public string LinksData { get; set; }
        public string PhotoDataExData { get; set; }

        [Ignore]
        public int Pos { get; set; }
        [Ignore]
        public int IdParent { get; set; }
        [Ignore]
        public double Speed { get; set; }
        [Ignore]
        public double TotalMeters { get; set; }
        [Ignore]
        public double TotalSeconds { get; set; }

        [Ignore]
        public MarkStyleEx MarkStyleEx { get; set; }

        /// <summary>
        /// The file on the device the photo was imported from.
        /// </summary>
        [Ignore]
        public QvWpd.PortableDeviceFile DeviceSource { get; set; }

        [Ignore]
        public string PathFile => System.IO.Path.Combine(Path ?? "", Filename ?? "");

        [Ignore]
        public string FilePath => PathFile;

        [Ignore]
        public Links Links
        {
            get => Links.Parse(LinksData);
            set => LinksData = value?.ToString();
        }

        /// <summary>
        /// Data of the photo besides the columns (rotation...).
        /// </summary>
        [Ignore]
        public PhotoDataExType PhotoDataEx
        {
            get => string.IsNullOrEmpty(PhotoDataExData) ? new PhotoDataExType() : Newtonsoft.Json.JsonConvert.DeserializeObject<PhotoDataExType>(PhotoDataExData);
            set => PhotoDataExData = value == null ? null : Newtonsoft.Json.JsonConvert.SerializeObject(value);
        }

        [Ignore]
        public Photo Clone => (Photo)MemberwiseClone();

        IMark IMark.Clone => Clone;
    }
}
