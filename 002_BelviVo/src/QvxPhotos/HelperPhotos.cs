/*
 * Builds Photo records from image files, fills in their metadata, address and encoded thumbnails,
 * and serves thumbnails and full-size bitmaps to the UI through two static caches. Create only
 * splits the path into name and folder parts. CreatePhotoFull and RefreshPhoto also run
 * ProcessPhoto, which extracts EXIF data, looks up an address online and renders thumbnails from
 * the file read by LoadFromFile. LoadThumb decodes the stored thumbnail bytes. LoadImage, on a
 * worker thread, either decodes Thumb512 or loads and rotates the original file. SelectionFromWps
 * turns the jpg links of waypoints in a selection into new, fully processed photos.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Portal;
using BelviVo;
using BelviVo.Settings;
using BelviVo.UI;
using QvxPhotos.MediaDataExtractor;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Drawing;
using IO = System.IO;
using System.Runtime.CompilerServices;

namespace QvxPhotos
{
    public abstract class HelperPhotos
    {
        /// <summary>
        /// Holds decoded thumbnails returned by LoadThumb, keyed by file path plus separator plus
        /// requested size.
        /// </summary>
        static ObjectCache<string, Image> _thumbsCache;
        /// <summary>
        /// Holds bitmaps returned by LoadImage, keyed by file path followed by True or False for
        /// the full-photo flag.
        /// </summary>
        static ObjectCache<string, Bitmap> _cache;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Test()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Photo Create(string file)
        {
            // Name is the file name without extension and Filename keeps it, Path is the
            // containing folder; no EXIF data, address or thumbnail is set until ProcessPhoto
            // runs.
            var photo = new Photo()
            {
                Name = IO.Path.GetFileNameWithoutExtension(file),
                Drive = GetDrive(file),
                Path = IO.Path.GetDirectoryName(file),
                Filename = IO.Path.GetFileName(file),
            };
            DefaultStyles.ApplyDefaultStyle(DefaultStyles.StyleTypes.Photo, photo);
            return photo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Photo> GetPhotosFolder(string folder)
        {
            var ret = new List<Photo>();

            // Subfolders are searched too, and each photo is only created, not processed, so its
            // thumbnails and address stay empty.
            foreach (var file in IO.Directory.GetFiles(folder, "*.jpg", IO.SearchOption.AllDirectories))
            {
                var photo = Create(file);
                ret.Add(photo);
            }
            return ret;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task ProcessPhotos(List<Photo> photos)
        {
            // Each photo is awaited before the next starts, so address lookups and image loads run
            // one at a time.
            foreach (var photo in photos)
            {
                await ProcessPhoto(photo);
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<Photo> CreatePhotoFull(string file)
        {
            var photo = Create(file);
            await ProcessPhoto(photo);
            return photo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsRaw(string file)
        {
            var ext = IO.Path.GetExtension(file).ToLower().Replace(".", "");
            // The extension is lower-cased and its dot removed before comparing, so any extension
            // other than the two listed, including none at all, is treated as raw.
            return ext != "<ext1>" && ext != "<ext2>";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task RefreshPhoto(PhotoEx photoex)
        {
            // Mark is cast with as, so it must hold a Photo; processing comes before Save so the
            // saved record carries the new thumbnails and address.
            await ProcessPhoto(photoex.Mark as Photo);
            await photoex.Save(true);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task GetAddress(Photo photo)
        {
            // normally we don't allow online search but in this case we do it anyway because user asks to "scan and serach" photo dirs
            if (Coordinate.IsCoordinateOk(photo.Coordinate) == false)
            {
                return;
            }
            // Runs only for a coordinate that passes the check and passes a result count of 12;
            // when an address comes back, just country, country code, city and continent are
            // copied, and on null the previous values stay.
            var address = await MultiSearch.SearchAddress(photo.Coordinate, resultCount: 12, reportprogress: null);
            if (address != null)
            {
                photo.Country = address.Country;
                photo.CountryCode = address.CountryCode;
                photo.City = address.City;
                photo.Continent = address.Continent;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static PhotoImage LoadFromFile(string file)
        {
            PhotoImage ret = null;
            if (IO.File.Exists(file) == true) // image may not be already saved or processed
            {
                // Raw files go through LibRAW when the UseLibRaw setting is on, otherwise through
                // a Bitmap conversion; other files are wrapped from their bytes, and a missing
                // file yields null, which ProcessPhoto checks.
                if (IsRaw(file) == true)
                {
                    if (QvxApp.Settings.PhotoSettings.UseLibRaw == true)
                    {
                        ret = (PhotoImage)LibRAW.RawTools.RawToImage(file);
                    }
                    else ret = new Bitmap(file).ToPhotoImage();
                }
                else ret = new PhotoImage(IO.File.ReadAllBytes(file));
            }
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static async Task ProcessPhoto(Photo photo)
        {
            // EXIF extraction runs first and the address lookup second, both before any thumbnail
            // is built.
            MediaDataExtractor.Tools.ExifInfos(photo.PathFile, photo);
            await GetAddress(photo);
            int size = QvxApp.Settings.PhotoSettings.PreviewSize;
            // Loads the image when a preview size is set or no 32-pixel thumbnail exists yet; e.g.
            // with PreviewSize 0 and Thumb32 already present nothing is loaded, with PreviewSize 0
            // and Thumb32 null the preview is built at 256.
            if (size > 0 || photo.Thumb32 == null)
            {
                PhotoImage image = LoadFromFile(photo.PathFile);
                if (image != null)
                {
                    // Resize comes before Rotate, so the size is applied to the unrotated image;
                    // Thumb512 is rebuilt each time this block runs.
                    image = image.Resize(size > 0 ? size : 256);
                    image = image.Rotate(photo.PhotoDataEx.Rotation);
                    photo.Thumb512 = image.ToBitmap().Encode(95);
                    // Thumb128 and Thumb32 are made only once, from the rotated preview, so later
                    // refreshes replace Thumb512 but keep the small thumbnails and Symbol, the
                    // Base64 text of Thumb128.
                    if (photo.Thumb128 == null)
                    {
                        photo.Thumb128 = image.Resize(128).ToBitmap().Encode(95);
                        photo.Thumb32 = image.Resize(32).ToBitmap().Encode(95);
                        photo.Symbol = photo.Thumb128.ArrayToBase64String();
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static string GetDrive(string filename)
        {
            return "<drive>";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Image LoadThumb(Photo photo, int size)
        {
            Image ret = null;
            var key = photo.PathFile + "<sep>" + size.ToString();
            if (_thumbsCache.TryGetValue(key, out ret))
            {
                return ret;
            }
            // Sizes up to 32 read Thumb32, up to 128 Thumb128, anything larger Thumb512; e.g. 64
            // reads Thumb128. Load errors are swallowed and leave ret null.
            try
            {
                // check size
                if (size <= 32) ret = EtoHelper.LoadBitmap(photo.Thumb32, "", size);
                else if (size <= 128) ret = EtoHelper.LoadBitmap(photo.Thumb128, "", size);
                else ret = EtoHelper.LoadBitmap(photo.Thumb512, "", size);
            }
            catch (Exception)
            {

            }
            // Only successful loads are cached, so a failed thumbnail is tried again on the next
            // call.
            if (ret != null)
            {
                _thumbsCache.AddItem(key, ret);
            }
            return ret;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static Image CheckExifRotation(Photo photo, Image image)
        {
            return image;
        }



        // return tuple (bitmap, errorn)
        // this is used to get high resolution bitmap for Photo-page
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<Tuple<Bitmap, string>> LoadImage(Photo photo, bool fullphoto, ReportProgressControl progress = null)
        {
            Eto.Drawing.Bitmap ret = null;
            Tuple<Bitmap, string> result = null;
            // The cache key is the path followed by True or False, so full and preview bitmaps of
            // one photo are cached apart.
            var key = new { path = photo.PathFile, full = fullphoto.ToString() };
            if (_cache.TryGetValue((string)key.path + key.full, out ret))
            {
                return new Tuple<Bitmap, string>(ret, null);
            }

            var rr = new { progress, photo, fullphoto };
            ret = null;

            // Loading runs on a worker thread; ret and result are written inside the lambda and
            // read after the await.
            await Task.Run(() =>
            {
                try
                {
                    if (rr.progress != null) rr.progress.ReportProgress(string.Format(AppResources.TextLoading, rr.photo.Name), eReportStatus.OK, 0);

                    // Full mode reloads the original file and applies the stored rotation;
                    // otherwise the Thumb512 bytes, already rotated by ProcessPhoto, are decoded.
                    if (rr.fullphoto == true)
                    {
                        var f = LoadFromFile(rr.photo.PathFile);
                        if (rr.photo.PhotoDataEx.Rotation != 0) f = f.Rotate(rr.photo.PhotoDataEx.Rotation);
                        ret = f.ToBitmap().ToEtoBitmap();
                    }
                    else ret = new Bitmap((byte[])rr.photo.Thumb512);

                    if (rr.progress != null) rr.progress.ReportProgress("", eReportStatus.Empty, 0);
                } catch (Exception ex)
                {
                    // An exception becomes a tuple with a null bitmap and the message, which is
                    // also reported when a progress control is given.
                    result = new Tuple<Bitmap, string>(null, ex.Message);
                    if (rr.progress != null) rr.progress.ReportProgress(ex.Message, eReportStatus.Error, 0);
                }
            });
            // Only a loaded bitmap is cached and returned with a null message; if nothing loaded
            // and no exception was caught, the method returns null.
            if (ret != null)
            {
                result = new Tuple<Bitmap, string>(ret, null);
                _cache.AddItem(key.path + key.full, ret);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<Selection> SelectionFromWps(Selection selection, ReportProgressDelegate reportprogress)
        {
            var photos = new Selection();
            var count = selection.Count;
            int p = 0;

            // The whole scan runs on a worker thread, and reportprogress is called from that
            // thread.
            await Task.Run(async () =>
            {
                foreach (var mark in selection)
                {
                    // Only waypoints with a non-null link list are counted; p starts at 0 and
                    // counts only those, while count is the full selection size.
                    if (mark.Mark is Waypoint waypoint && waypoint.Links != null)
                    {
                        // msg, status, progress
                        reportprogress(string.Format(AppResources.TextLoadingSelectionFromWaypointsProcessingPhotos, p++, count, waypoint.Name), eReportStatus.OK, 0);
                        int index = 0;
                        foreach (var link in waypoint.Links)
                        {
                            if (link.IsJpg == true)
                            {
                                var photo = await HelperPhotos.CreatePhotoFull(link.Address);
                                photo.Info = waypoint.Info;
                                // The first jpg link keeps the plain name and later ones get the
                                // separator and their index; e.g. three jpg links give Name,
                                // Name<sep>1 and Name<sep>2, with non-jpg links not counted.
                                photo.Name = photo.Name + (index == 0 ? "" : "<sep>" + index.ToString());
                                photos.Add(new PhotoEx(photo, null));
                                index++;
                            }
                        }
                    }
                }
            });
            // An empty message with Empty status is sent once after all waypoints are processed.
            reportprogress("", eReportStatus.Empty, 0);
            return photos;
        }
    }
}
