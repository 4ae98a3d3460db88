using System;
using System.IO;
using System.Linq;
using LanraVia.Db;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace LanraVia.Exif
{
    /// <summary>
    /// The EXIF data of an image file.
    /// </summary>
    public class ExifFile
    {
        private readonly string _file;

        public ExifFile(string file)
        {
            _file = file;
        }

        /// <summary>
        /// A waypoint at the GPS position the image was taken at, named after the file; false
        /// when the file cannot be read or holds no position.
        /// </summary>
        public bool TryCreateWp(out WaypointEx wp)
        {
            wp = null;
            try
            {
                var directories = ImageMetadataReader.ReadMetadata(_file);
                var gps = directories.OfType<GpsDirectory>().FirstOrDefault();
                var location = gps?.GetGeoLocation();
                if (location == null)
                    return false;
                var waypoint = new Waypoint { Name = Path.GetFileNameWithoutExtension(_file), Lat = location.Latitude, Lon = location.Longitude };
                if (gps.TryGetDouble(GpsDirectory.TagAltitude, out double altitude))
                    waypoint.Alt = altitude;
                if (gps.TryGetGpsDate(out DateTime time))
                    waypoint.Datetime = time;
                else if (directories.OfType<ExifSubIfdDirectory>().FirstOrDefault() is ExifSubIfdDirectory sub && sub.TryGetDateTime(ExifDirectoryBase.TagDateTimeOriginal, out DateTime taken))
                    waypoint.Datetime = taken;
                wp = new WaypointEx(waypoint, null);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is ImageProcessingException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
