/*
 * Copies photos and videos found anywhere under a fixed source folder into a _pictures tree inside
 * that same folder, sorted by year and then by media type. CopyByDate first prints a count for
 * each lowercased extension, using the nested SameExtension comparer to pick one file per
 * extension. It then walks the file list once. Photo files are dated from metadata or else from
 * their creation time; other files use their creation time. Each is copied under _pictures, then
 * the year or "undated", then photos or videos. Unrecognised extensions are only counted, and
 * totals are printed at the end.
 */
using System;
using LanraVia.Db;
using System.Collections.Generic;
using System.Linq;
using QvxPhotos.MediaDataExtractor;
using LanraVia;
using System.IO;

namespace QvxPhotos
{
    public class OrganizePhotos
    {
        /// <summary>
        /// Goes through a photo directory and copies photos and videos to subdirectories by the year of when the photo was taken
        /// (or the file's creation time if no usable date can be found in photo metadata) and by media type
        /// </summary>
        public static void CopyByDate()
        {
            var sourceFolder = @"D:\Dropbox";
            Console.WriteLine("Reading files from " + sourceFolder);

            // The array is a snapshot taken before copying, so copies written into _pictures
            // during this run are not picked up by the loop below.
            var files = Directory.GetFiles(sourceFolder, "*.*", SearchOption.AllDirectories);

            var fileCount = files.Length;

            // Distinct keeps the first file seen for each extension, and the loop reads the
            // extension back from that representative; files without an extension share one
            // empty-extension group.
            var uniqueExtensions = files.Distinct(new SameExtension());

            foreach (var file in uniqueExtensions)
            {
                var ext = Path.GetExtension(file).ToLower();
                var count = files.Where(f => f.EndsWithCaseInvariant(ext)).Count();
                Console.WriteLine("Extension " + ext + ": " + count);
            }

            var numCopied = 0;
            var numNotCopied = 0;

            for (var i = 0; i < files.Length; i++)
            {
                var file = files[i];

                var destFolder = Path.Combine(sourceFolder, "_pictures");

                var date = File.GetCreationTime(file);

                var category = "";

                var extension = Path.GetExtension(file).ToLower();

                switch (extension)
                {
                    case ".jpg":
                    case ".jpeg":
                    case ".png":
                    case ".heic":
                    case ".arw":
                        category = "photos";
                        break;
                    case ".mp4":
                    case ".mov":
                    case ".wav":
                        category = "videos";
                        break;
                    default:
                        category = null;
                        break;
                }

                if (category == null)
                {
                    numNotCopied++;
                    continue;
                }

                if (category == "photos")
                {
                    var photo = new Photo();

                    // Tools.ExifInfos fills the Photo, and its Datetime replaces the creation time
                    // only when its year is 2013 or later.
                    Tools.ExifInfos(file, photo);

                    if (photo.Datetime.Year >= 2013)
                    {
                        date = photo.Datetime;
                    }
                }

                var year = "";

                // The same 2013 threshold applies to the creation time, so a video created in 2010
                // lands in "undated".
                if (date.Year >= 2013)
                {
                    year = date.ToString("yyyy");
                }
                else
                {
                    year = "undated";
                }

                destFolder = Path.Combine(destFolder, year);
                destFolder = Path.Combine(destFolder, category);

                if (!Directory.Exists(destFolder))
                {
                    Console.WriteLine("Creating folder");
                    Console.WriteLine(destFolder);
                    Directory.CreateDirectory(destFolder);
                }

                // Flattens the relative path into the file name so same-named files from different
                // folders do not collide, e.g. D:\Dropbox\a\b.jpg becomes "_a_b.jpg".
                var relPath = file.Replace(sourceFolder, "").Replace(@"\", "_");

                var destFile = Path.Combine(destFolder, relPath);

                // Overwrites the destination when it already exists, for example from an earlier
                // run.
                File.Copy(file, destFile, true);

                numCopied++;
            }

            Console.WriteLine("Files found: " + fileCount + ", files copied: " + numCopied + ", unsupported files: " + numNotCopied);

            // Without a debugger the console waits for a key so the summary stays visible.
            if (!System.Diagnostics.Debugger.IsAttached)
            {
                Console.WriteLine("Done");
                Console.ReadKey();
            }
        }

        /// <summary>
        /// Comparer to find all unique extensions
        /// </summary>
        public class SameExtension : IEqualityComparer<string>
        {
            /// <summary>
            /// Returns true if extension is same for both file names
            /// </summary>
            public bool Equals(string x, string y)
            {
                return Path.GetExtension(x).ToLower().EqualCaseInvariant(Path.GetExtension(y).ToLower());
            }

            public int GetHashCode(string obj)
            {
                // Lowercases like Equals, so extensions that Equals treats as equal get the same
                // hash.
                return Path.GetExtension(obj).ToLower().GetHashCode();
            }
        }
    }
}
