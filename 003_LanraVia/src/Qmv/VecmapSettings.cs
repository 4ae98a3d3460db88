using System.Collections.Generic;

namespace LanraVia.Qmv
{
    /// <summary>
    /// How a vector map is drawn: render theme, sizes, zoom offsets, what is drawn, hill shading
    /// and the visible point categories.
    /// </summary>
    public class VecmapSettings
    {
        public string RenderTheme { get; set; }

        public float IconFactor { get; set; } = 1;

        public float FontFactor { get; set; } = 1;

        public float LineFactor { get; set; } = 1;

        /// <summary>
        /// Levels added to the map's zoom when choosing what to draw.
        /// </summary>
        public float ZoomOffset { get; set; }

        public int ZoomOffsetPois { get; set; }

        public bool RenderAreas { get; set; } = true;

        public bool RenderRoads { get; set; } = true;

        public bool RenderTiles { get; set; } = true;

        public bool RenderAreasWhenOverlay { get; set; }

        public bool RenderMapsforgeInternalPois { get; set; } = true;

        /// <summary>
        /// Opacity of areas, 0..1.
        /// </summary>
        public float AreaTransparency { get; set; } = 1;

        public bool DoReplaceColorTransparent { get; set; }

        /// <summary>
        /// The colour drawn transparent when DoReplaceColorTransparent is set.
        /// </summary>
        public int ReplaceColorTransparent { get; set; }

        /// <summary>
        /// The hill shading (a shader type of the elevation renderer).
        /// </summary>
        public int DemShaderType { get; set; }

        public float HillShadeSunAngle { get; set; } = 315;

        public float HillShadeZFactor { get; set; } = 1;

        public List<string> VisiblePoiCategories { get; set; } = new List<string>();
    }
}
