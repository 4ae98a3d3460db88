/*
 * Maps explorer items (marks, categories, files, connections and data types) to small icon images.
 * It either picks an icon name and asks IconFactory for the bitmap, or asks the style factory to
 * render a mark in its own style. GetImageForMark is the main dispatcher: it tests the item's
 * runtime type in a fixed order, sends categories to GetDefinitionIcons and file items to
 * GetFileItemImage, and sends anything unmatched to GetMarkTypeImage. GetMarkImage builds on it by
 * drawing a named mini icon over that image. File item images are named from a kind, a read-only
 * suffix and a state suffix, and are kept in a static cache shared by all callers.
 */
using Eto.Drawing;
using LanraVia;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using LanraVia.Dems;
using LanraVia.Files;
using LanraVia.Gps;
using LanraVia.Pois;
using BelviVo.UI.Icons;
using QvxPhotos;
using System;
using System.Collections.Concurrent;
using System.IO;

namespace BelviVo.UI.Xplorer
{
    public partial class GridImages
    {
        private static ObjectCache<string, Image> _mergeImagesCache = new ObjectCache<string, Image>();
        /// <summary>
        /// Static cache keyed by the full icon name plus the mini icon name. It lives for the whole
        /// process and is filled only by GetFileItemImage.
        /// </summary>
        private static ObjectCache<string, Image> _cache = new ObjectCache<string, Image>();


        /// <summary>
        /// Returns the image of a mark with a small named icon merged on it
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Image GetMarkImage(object a /* IMark */, object b /* string */)
        {
            // The mark's image is cast to Bitmap for merging, so GetImageForMark must yield a
            // Bitmap for this mark, including a photo thumbnail.
            Image medium = GetImageForMark(a);
            Bitmap small = (Bitmap)IconFactory.GetXplorerBitmap((string)b);
            // The small icon is drawn onto the mark's image. The result is not cached, so each
            // call merges again.
            return QvxApp.StyleFactory.MergeIconOnImage((Bitmap)medium, small);
        }

        /// <summary>
        /// Gets the image for a file of this type
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static Image GetIcon(object a /* FileProperties */)
        {
            FileProperties fileProperties = (FileProperties)a;
            // Takes the extension with its dot removed and its case kept, so "track.GPX" gives
            // "GPX", which is appended to the base icon name. A name with no extension leaves the
            // base name unchanged.
            string extLower = Path.GetExtension(fileProperties.Name).Replace(".", "");
            Image result = IconFactory.GetXplorerBitmap("icon_148236" + extLower);
            // An extension with no matching icon falls back to a generic icon.
            if (result == null)
            {
                result = IconFactory.GetXplorerBitmap("icon_148256");
            }

            return result;
        }

        /// <summary>
        /// Returns a Image for a IMark
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static Image GetImageForMark(object a /* IMark */)
        {
            var imark = a;

            // The type tests run in a fixed order and the first match wins, so an object matching
            // several checks takes the earliest branch.
            if (imark is Categorie)
            {
                return GetDefinitionIcons(DbItemState.Normal, (imark as Categorie).Datatype);
            }

            if (imark is FileItem)
            {
                return GetFileItemImage(DbItemState.Normal, imark, null);
            }

            // Routes with flag bit 4096 set get a fixed icon. Other routes fall through and are
            // rendered further down in their own style.
            if (imark is Route)
            {
                if (HelperX.IsFlagSet(((IMark)imark).Flags, 4096))
                {
                    return IconFactory.GetXplorerBitmap("icon_148282");
                }
            }

            if (imark is Waypoint)
            {
                // Style bitmaps are rendered at size 16 with an empty label.
                return QvxApp.StyleFactory.GetBitmap(imark as IMarkStyle, 16f, "");
            }

            if (imark is Route)
            {
                return QvxApp.StyleFactory.GetBitmap(imark as IMarkStyle, 16f, "");
            }

            if (imark is Track)
            {
                return QvxApp.StyleFactory.GetBitmap(imark as IMarkStyle, 16f, "");
            }

            if (imark is Photo)
            {
                // Photos use a thumbnail loaded by HelperPhotos at the list thumbnail size from
                // the photo settings.
                return (Image)HelperPhotos.LoadThumb(imark as Photo, QvxApp.Settings.PhotoSettings.ListThumbnailSize);
            }

            if (imark is RouteWaypoint)
            {
                return QvxApp.StyleFactory.GetBitmap(imark as IMarkStyle, 16f, "");
            }

            if (imark is IGpsDataProvider)
            {
                return IconFactory.GetXplorerBitmap("icon_135244");
            }

            // Anything not matched above gets an icon for its general item type.
            return GetMarkTypeImage(DbItemState.Normal, imark);
        }

        /// <summary>
        /// Returns the image for the type of a mark
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Image GetMarkTypeImage(DbItemState a, object b /* IMark */)
        {
            // For map items the checks go from most specific to generic: the IsQmv flag, then DEM,
            // then POI, then a plain map icon.
            if (b is MapItem)
            {
                if ((b as MapItem).IsQmv)
                {
                    return IconFactory.GetXplorerBitmap("icon_148302");
                }

                if (DemTools.IsDem((IMark)b))
                {
                    return IconFactory.GetXplorerBitmap("icon_148326");
                }

                if (PoiManager.IsPoi((IMark)b))
                {
                    return IconFactory.GetXplorerBitmap("icon_148350");
                }

                return IconFactory.GetXplorerBitmap("icon_148374");
            }

            if (b is Waypoint)
            {
                return IconFactory.GetXplorerBitmap("icon_148398");
            }

            if (b is Route)
            {
                return IconFactory.GetXplorerBitmap("icon_148420");
            }

            if (b is Track)
            {
                return IconFactory.GetXplorerBitmap("icon_148448");
            }

            if (b is LanraVia.Db.Drawing)
            {
                return IconFactory.GetXplorerBitmap("icon_148476");
            }

            if (b is Project)
            {
                return IconFactory.GetXplorerBitmap("icon_148508");
            }

            // Types not matched above fall back to a default icon.
            return IconFactory.GetXplorerBitmap("icon_148540");
        }

        /// <summary>
        /// Returns the image for a category of the given data type
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Eto.Drawing.Image GetDefinitionIcons(DbItemState a /* DbItemState */, eDatatypes b)
        {
            eDatatypes eDatatypes = b;
            // Each listed data type has its own category icon. Any other value leaves the switch
            // and gets the default icon after it.
            switch (eDatatypes)
            {
                case eDatatypes.Waypoint:
                    {
                        return IconFactory.GetXplorerBitmap("icon_148606");
                    }
                case eDatatypes.Route:
                    {
                        return IconFactory.GetXplorerBitmap("icon_148628");
                    }
                case eDatatypes.Track:
                    {
                        return IconFactory.GetXplorerBitmap("icon_148656");
                    }
                case eDatatypes.WorldMap:
                    {
                        return IconFactory.GetXplorerBitmap("icon_148582");
                    }
                case eDatatypes.Drawing:
                    {
                        return IconFactory.GetXplorerBitmap("icon_148716");
                    }
                case eDatatypes.Project:
                    {
                        return IconFactory.GetXplorerBitmap("icon_148684");
                    }
                case eDatatypes.Poi:
                    {
                        return IconFactory.GetXplorerBitmap("icon_148776");
                    }
                case eDatatypes.Gallery:
                    {
                        return IconFactory.GetXplorerBitmap("icon_148748");
                    }
            }
            return IconFactory.GetXplorerBitmap("icon_148822");
        }

        /// <summary>
        /// Picks the item-type icon for a data type rather than the category icon. Most names match
        /// those GetMarkTypeImage uses for the same type, and Poi shares the Waypoint icon.
        /// </summary>
        public static Image GetTypeFromDataType(eDatatypes a)
        {
            eDatatypes dataType = a;
            string icon;
            switch (dataType)
            {
                case eDatatypes.Waypoint:
                    {
                        icon = "icon_148398";
                        break;
                    }
                case eDatatypes.Route:
                    {
                        icon = "icon_148420";
                        break;
                    }
                case eDatatypes.Track:
                    {
                        icon = "icon_148448";
                        break;
                    }
                case eDatatypes.WorldMap:
                    {
                        icon = "icon_148374";
                        break;
                    }
                case eDatatypes.Drawing:
                    {
                        icon = "icon_148476";
                        break;
                    }
                case eDatatypes.Project:
                    {
                        icon = "icon_148508";
                        break;
                    }
                case eDatatypes.Poi:
                    {
                        icon = "icon_148398";
                        break;
                    }
                case eDatatypes.Gallery:
                    {
                        icon = "icon_148554";
                        break;
                    }
                default:
                    {
                        icon = "icon_148540";
                        break;
                    }
            }
            var image = IconFactory.GetXplorerBitmap(icon);
            return (Image)image;
        }

        /// <summary>
        /// Builds an icon name from the item kind, a read-only suffix and a state suffix, then
        /// returns a cached image for that name plus an optional mini icon overlay.
        /// </summary>
        public static Image GetFileItemImage(DbItemState a /* DbItemState */, object b /* IMark */, object c /* string */)
        {
            DbItemState state = a;
            // The cast result is read below through its Properties, so b must be a FileItem. Any
            // other object leaves fileItem null and throws at that read.
            FileItem fileItem = b as FileItem;
            string miniIconName = (string)c;
            string baseName;
            // GpsDevice is tested before FolderItem, so an item matching both gets the device icon
            // name.
            if (b is GpsDevice)
            {
                baseName = "icon_135244";
            }
            else if (b is FolderItem)
            {
                baseName = "folder";
            }
            else
            {
                baseName = "file";
            }
            // Read-only items get "_RO" appended, unless Properties is null.
            string fileItemKeyValue = fileItem.Properties != null && fileItem.Properties.ReadOnly ? "_RO" : "";
            string text = string.Empty;
            if (state == DbItemState.Error)
            {
                text = "_Err";
                // The error state drops the read-only suffix. A read-only folder in error uses
                // "folder_Err", while a read-only open folder uses "folder_RO_Open".
                fileItemKeyValue = "";
            }
            else if (state == DbItemState.Open)
            {
                text = "_Open";
            }
            string str3 = baseName + fileItemKeyValue + text;
            // The mini icon name is part of the key, so the same base with and without an overlay
            // is cached as two entries. A null mini name adds nothing to the key.
            string cacheKey = str3 + miniIconName;
            if (_cache.ContainsKey(cacheKey))
            {
                return _cache[cacheKey];
            }
            Bitmap image = (Bitmap)IconFactory.GetXplorerBitmap(str3);
            // With a mini icon, the merged image is what gets cached, so the merge runs once per
            // key.
            if (!string.IsNullOrEmpty(miniIconName))
            {
                Bitmap miniIcon = (Bitmap)IconFactory.GetXplorerBitmap(miniIconName);
                var mergedImage = QvxApp.StyleFactory.MergeIconOnImage(image, miniIcon);
                _cache.AddItem(cacheKey, mergedImage);
            }
            else
            {
                _cache.AddItem(cacheKey, image);
            }
            // Returns the entry read back from the cache rather than the local image.
            return _cache[cacheKey];
        }

        /// <summary>
        /// Builds an icon name from the connection type and the state suffix, with no caching.
        /// </summary>
        public static Image GetConnectionStateBitmap(DbItemState a /* DbItemState */, object b /* Connection */)
        {
            DbItemState state = (DbItemState)a;
            Connection connection = b as Connection;
            string imageType = string.Empty;
            string statusIcon = string.Empty;
            // A complete FTP connection is tested before the general cloud-or-FTP check, and both
            // use the folder image. A connection matching none of the checks leaves the base
            // empty, so the name is just the suffix or an empty string.
            if (connection.Connectiontype == ConnectionType.FtpCompleteConnection)
            {
                imageType = "folder";
            }
            else if (connection.Connectiontype == ConnectionType.Local)
            {
                imageType = "file";
            }
            else if (connection.IsCloudOrFtp)
            {
                imageType = "folder";
            }
            // Only the Error and Open states add a suffix. Every other state uses the bare base
            // name.
            if (state == DbItemState.Error)
            {
                statusIcon = "_Err";
            }
            else if (state == DbItemState.Open)
            {
                statusIcon = "_Open";
            }

            return IconFactory.GetXplorerBitmap(imageType + statusIcon);
        }

        public GridImages()
        {
        }
    }
}
