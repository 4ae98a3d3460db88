using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using SQLite;
using LanraVia.Maps.Projection;
using LanraVia.Qmv;

namespace LanraVia.Db
{
    /// <summary>
    /// A map: a local map file or folder, or an online map given by a web address (Url), with
    /// its calibration, zoom levels, area and layer (draw order).
    /// </summary>
    public partial class MapItem : IMark
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed, Column("catid")]
        public int IdCat { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
        public int Flags { get; set; }
        public string Source { get; set; }
        public string Summary { get; set; }
        /// <summary>
        /// The file, folder or web address of the map.
        /// </summary>
        public string Url { get; set; }
        public string Params { get; set; }
        public int Layer { get; set; }
        public int Scale { get; set; }
        public int MinZoomLevel { get; set; }
        public int MaxZoomLevel { get; set; }
        public double AreaNorth { get; set; }
        public double AreaSouth { get; set; }
        public double AreaWest { get; set; }
        public double AreaEast { get; set; }
        public DateTime Datetime { get; set; }
        public bool Crypted_1 { get; set; }
        /// <summary>
        /// 0: tiles from the server, kept in the cache; 1: from the cache only; 2: from the
        /// server only.
        /// </summary>
        public int CacheModeOptionPicker { get; set; }
        /// <summary>
        /// 255 is opaque.
        /// </summary>
        public int OverlayAlpha { get; set; } = 255;
        public int Rating { get; set; }
        public DateTime? DateDeleted { get; set; }
        public string ModuleId { get; set; }
        public string MapProperties { get; set; }
        public string LinksData { get; set; }
        /// <summary>
        /// The stored form of Calibration; it holds the changes made to the calibration object.
        /// </summary>
        public string CalibrationData
        {
            get => _calibration == null ? _calibrationData : JsonConvert.SerializeObject(_calibration);
            set
            {
                _calibrationData = value;
                _calibration = null;
            }
        }
        public string VecmapsettingsData { get; set; }

        [Ignore, JsonIgnore]
        public Links Links
        {
            get => Links.Parse(LinksData);
            set => LinksData = value?.ToString();
        }

        private string _calibrationData;
        private CalibrationInfo _calibration;

        /// <summary>
        /// One object for the map: what is changed on it is kept.
        /// </summary>
        [Ignore, JsonIgnore]
        public CalibrationInfo Calibration
        {
            get => _calibration ??= string.IsNullOrEmpty(_calibrationData) ? null : JsonConvert.DeserializeObject<CalibrationInfo>(_calibrationData);
            set
            {
                _calibrationData = value == null ? null : JsonConvert.SerializeObject(value);
                _calibration = value;
            }
        }

        [Ignore, JsonIgnore]
        public VecmapSettings Vecmapsettings
        {
            get => string.IsNullOrEmpty(VecmapsettingsData) ? null : JsonConvert.DeserializeObject<VecmapSettings>(VecmapsettingsData);
            set => VecmapsettingsData = value == null ? null : JsonConvert.SerializeObject(value);
        }

        [Ignore]
        public string FilePath => Url;

        private string Extension => Path.GetExtension(Url ?? "").ToLowerInvariant();

        [Ignore]
        public bool IsOnlineMap => Url != null && (Url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || Url.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
        [Ignore]
        public bool IsOfflineMap => !IsOnlineMap && !IsInternalMap;
        /// <summary>
        /// A map drawn by the program itself, without a file or address.
        /// </summary>
        [Ignore]
        public bool IsInternalMap => string.IsNullOrEmpty(Url);
        /// <summary>
        /// A local folder of tiles.
        /// </summary>
        [Ignore]
        public bool IsUrlFolder => IsOfflineMap && Extension.Length == 0;
        [Ignore]
        public bool IsQmv => Extension == ".qmv";
        [Ignore]
        public bool IsMapsforgeMap => Extension == ".map";
        [Ignore]
        public bool IsPoiLayer => Extension == ".poi";
        [Ignore]
        public bool IsOnlinePoiLayer => IsOnlineMap && Url.IndexOf("poi", StringComparison.OrdinalIgnoreCase) >= 0;
        [Ignore]
        public bool IsDem => Extension == ".hgt";
        [Ignore]
        public bool IsTelogis => Extension == ".gbfs";
        [Ignore]
        public bool UseCache => CacheModeOptionPicker != 2;
        [Ignore]
        public bool UseServer => CacheModeOptionPicker != 1;
        [Ignore]
        public bool UseServerAuto => CacheModeOptionPicker == 0;
        /// <summary>
        /// A map of a module must be activated online before it is shown.
        /// </summary>
        [Ignore]
        public bool NeedOnlineActivation => !string.IsNullOrEmpty(ModuleId);
        /// <summary>
        /// A map file of the old program that cannot be shown: encrypted.
        /// </summary>
        [Ignore]
        public bool Qv7CantUse => Crypted_1;
        /// <summary>
        /// Changes whenever the map is saved with a new date, so a new cache file is used.
        /// </summary>
        [Ignore]
        public string CacheFileVersionSuffix => Datetime == default(DateTime) ? "" : "_" + Datetime.ToString("yyyyMMdd");

        public string GetModuleId()
        {
            return ModuleId;
        }

        public void SetModuleId(string a_moduleId)
        {
            ModuleId = a_moduleId;
        }

        /// <summary>
        /// The local file of the map, null with an error text when there is none.
        /// </summary>
        public string DataFile(out string a_error)
        {
            a_error = null;
            string file = Rootfolder.ToRealPath(Url);
            if (IsOnlineMap || IsInternalMap || !File.Exists(file))
            {
                a_error = Url;
                return null;
            }
            return file;
        }

        /// <summary>
        /// A calibration file beside the map file (same name).
        /// </summary>
        public bool ExistingCalibrationFile(out string a_file)
        {
            a_file = null;
            if (IsOnlineMap || IsInternalMap)
                return false;
            string[] extensions = { ".cal", ".kal", ".wld", ".jgw", ".pgw", ".tfw", ".gmi" };
            a_file = extensions.Select(e => Path.ChangeExtension(Rootfolder.ToRealPath(Url), e)).FirstOrDefault(File.Exists);
            return a_file != null;
        }

        public bool UrlFolderExists(out string a_folder)
        {
            a_folder = IsUrlFolder ? Url : null;
            return a_folder != null && Directory.Exists(a_folder);
        }

        /// <summary>
        /// The server and path of an online map; null with a message for other maps.
        /// </summary>
        public string GetInfoServerAndPath(out string a_message)
        {
            a_message = null;
            if (!IsOnlineMap || !Uri.TryCreate(Url.Replace("{", "").Replace("}", ""), UriKind.Absolute, out Uri uri))
            {
                a_message = Url;
                return null;
            }
            return uri.Host + uri.AbsolutePath;
        }

        /// <summary>
        /// Sets the scale of the finest zoom level (web mercator, at the equator).
        /// </summary>
        public void SetDefaultScale()
        {
            Scale = (int)(559082264.0 / Math.Pow(2, MaxZoomLevel));
        }

        public static MapItem NewMapNotCalibrated(string a_file)
        {
            return new MapItem
            {
                Name = Path.GetFileNameWithoutExtension(a_file),
                Url = a_file,
                Datetime = DateTime.UtcNow,
                Calibration = new CalibrationInfo()
            };
        }

        /// <summary>
        /// A copy with its own calibration object.
        /// </summary>
        [Ignore, JsonIgnore]
        public MapItem Clone
        {
            get
            {
                var clone = (MapItem)MemberwiseClone();
                clone.CalibrationData = CalibrationData;
                return clone;
            }
        }

        IMark IMark.Clone => Clone;
    }
}
