using System.Linq;
using LanraVia.Db;
using LanraVia.Geo;
using Wj;

namespace SylaNor.Maps.Source
{
  public static partial class MapSourceExtensions
  {
    /// <summary>
    /// A map (raster or vector, not an elevation shading) can be the basemap; marks, tracks and
    /// drawings are overlays.
    /// </summary>
    public static bool IsBasemap(this object a)
    {
      return a is FbB layer && layer.MarkEx is MapEx && !a.IsShadingLayer();
    }

    /// <summary>
    /// A basemap is drawn on a cleared background; an overlay draws over what lies below.
    /// </summary>
    public static bool IsClipping(this object a) => a.IsBasemap();

    /// <summary>
    /// The hit test of a layer without own marks: a position or an area on the layer's extent.
    /// </summary>
    public static bool IsHit(this object a, object parameter)
    {
      LocationArea box = ((FbB) a).Boundingbox;
      if (box == null)
        return false;
      if (parameter is LocationArea area)
        return box.IsIntersecting(area);
      if (parameter is Coordinate coordinate)
        return box.IsPointIn(coordinate, 0d);
      return false;
    }

    /// <summary>
    /// True for the raster map lowest in the map window's layers.
    /// </summary>
    public static bool IsFirstRasterMap(this object a)
    {
      var layers = (a as RasterMapSource)?.MapControl?.Layer;
      return layers != null && layers.OfType<RasterMapSource>().FirstOrDefault() == a;
    }

    /// <summary>
    /// The area of an uncalibrated map is its picture in pixels.
    /// </summary>
    public static void ComputeMapArea(this object a)
    {
      MapItem item = (MapItem) a;
      item.AreaNorth = item.Calibration.PixelHeight;
      item.AreaSouth = 0;
      item.AreaWest = 0;
      item.AreaEast = item.Calibration.PixelWidth;
    }

    /// <summary>
    /// Maps of licensed modules are not exported.
    /// </summary>
    public static bool IsExportAllowed(this object a)
    {
      var modules = (a as RasterMapSource)?.ModuleIds ?? (a as VectorMapSource)?.ModuleIds;
      return modules == null || modules.Count == 0;
    }
  }
}
