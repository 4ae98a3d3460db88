using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia;
using LanraVia.Geo;
using Wj;

namespace SylaNor.Maps.Export
{
    public partial class Preparation
    {
        public Limits Limits
        {
            get => _Limits;
            set
            {
                _Limits = value;
            }
        }

        public Action<ABj, int, int, int, LanraVia.Tiles.WebTile> ProcessTileAction
        {
            get => _action;
            set
            {
                _action = value;
            }
        }
        private Limits _Limits;
        private Action<ABj, int, int, int, LanraVia.Tiles.WebTile> _action;

        public int TileWidth
        {
            get => _TileWidth;
            set
            {
                _TileWidth = value;
            }
        }

        public int TileHeight
        {
            get => _TileHeight;
            set
            {
                _TileHeight = value;
            }
        }
        private int _TileWidth;
        private int _TileHeight;


        /// <summary>
        /// While this stays at 0, ToString adds no print scale.
        /// </summary>
        public double out_realmapscale { get; set; } = 0;

        public double out_exportscale { get; set; } = 1;

        public double info_printingscalefactor
        {
            get => _info_printingscalefactor;
            set
            {
                _info_printingscalefactor = value;
            }
        }
        private double _info_printingscalefactor;

        public int out_pixelsize { get; set; } = 0;

        public int level { get; set; } = 0;

        public ABj TestImage
        {
            get => _TestImage;
            set
            {
                _TestImage = value;
            }
        }
        private ABj _TestImage = null;

        public LocationArea MaxAreaPixelPage { get; set; }
        public LocationArea SizeOnePageMM { get; set; }

        public List<Page> Pages { get; set; } = new List<Page>();

        /// <summary>
        /// Counted live from Pages, so it always matches the list as it is now.
        /// </summary>
        public int TotalPages => Pages.Count;

        private long _totalPixels;
        private bool _tooMuch;

        public bool WMO()
        {
            // Each page's area is cast to long before summing, so large totals do not overflow.
            // For example, pages of 4000x3000 and 2000x1000 give 12,000,000 + 2,000,000 =
            // 14,000,000.
            _totalPixels = Pages.Sum(p => (long)(p.out_pixel_w * p.out_pixel_h));
            // Exceeding either the pixel limit or the page limit is enough. Limits must be set
            // before this runs.
            _tooMuch = _totalPixels > Limits.MaxPixels || TotalPages > Limits.MaxPages;

            return !_tooMuch;
        }

        public override string ToString()
        {
            string ret = "";

            // Only the first page's size and tile count are reported; the other pages show up only
            // in the page count.
            var fp = Pages.FirstOrDefault();

            if (fp == null)
                return "";

            // The constructor creates Tiles, but the setter allows null; in that case only the
            // size is shown.
            if (fp.Tiles == null)
            {
                ret = string.Format("total = {0}x{1}",
                           (int)fp.out_pixel_w,
                           (int)fp.out_pixel_h);
            }
            else
            {
                ret = string.Format("total = {0}x{1}  (level {2}) {3} tiles  = {4}",
                           (int)fp.out_pixel_w,
                           (int)fp.out_pixel_h,
                           level,
                           fp.Tiles?.Count,
                           Units.FormatSizeMem(_totalPixels * 3L));

                if (out_realmapscale > 0)
                    ret += string.Format(": Print Scale 1:{0}", Units.ToStringMapscale((int)out_realmapscale));

                // A factor of 0.75 prints as 75%, since the product is truncated to int.
                if (info_printingscalefactor > 0)
                    ret += string.Format("Scaled by {0}%", (int)(info_printingscalefactor * 100));
            }

            if (TotalPages > 1)
                ret += string.Format(": In Total {0} pages.", TotalPages);

            // Reflects the most recent WMO call, not the current pages.
            if (_tooMuch)
                ret += "Limits reached: " + Limits.ToString();

            return ret;
        }

        public string iMq()
        {
            // The map scale is truncated to an int before it is formatted.
            string ret = Units.ToStringMapscale((int)out_realmapscale) + Environment.NewLine +
                         Units.MapScaleLegend((int)out_realmapscale) + "\t\t" +
                         "level" + level;
            var txt = Limits.Copyright;
            HelperX.AddToString(ref txt, ";", "Copyright: © Geofabrik.de CC-BY-SA, © openstreetmap.org CC-BY");
            HelperX.AddLine(ref ret, txt);
            return ret;
        }
    }
}
