/*
 * Describes one output page of a map export: the tile areas placed on it, its grid of rows and
 * columns, its output pixel size and offset, and its print factors.
 */
using System.Collections.Generic;
using LanraVia.Geo;

namespace SylaNor.Maps.Export
{
    public partial class Preparation
    {
        public class Page
        {
            public List<LocationArea> Tiles { get; set; }

            public LocationArea areapixel { get; set; }

            public int Rows { get; set; }

            public int Columns { get; set; }

            public double out_pixel_w { get; set; }

            public double out_pixel_h { get; set; }

            public double out_offset_x { get; set; }

            public double out_offset_y { get; set; }

            public double print_fx { get; set; }

            public double print_fy { get; set; }

            public Page()
            {
                // Starts with an empty tile list, so callers can add tiles at once without a null
                // check.
                Tiles = new List<LocationArea>();
            }
        }
    }
}
