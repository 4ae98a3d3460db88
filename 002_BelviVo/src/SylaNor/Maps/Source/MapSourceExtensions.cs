/*
 * Extension methods that cast their `object` receiver to `MapItem` or `FbB` and answer questions
 * about a map: where its file lies on disk, whether it can be found, its pixel aspect ratio, its
 * layer kind and its highlight state. `GetMapPath` turns the stored Url into an existing file and
 * reports failures through its out message instead of throwing, and `IsNewMapAndFolderNotExist`
 * builds on it. The remaining methods convert between pixel areas, coordinates and rectangles, and
 * flip Y against the bitmap height where they do.
 */
using Eto.Drawing;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Maps.Projection;
using SylaNor.Maps.World;
using Wj;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace SylaNor.Maps.Source
{
  public static partial class MapSourceExtensions
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetMapPath(this object a, out string msg)
    {
      msg = string.Empty;
      // This cast sits outside the try, so a receiver that is not a `MapItem` throws to the caller
      // instead of becoming a message.
      MapItem item = (MapItem) a;
      if (item.IsOnlineMap)
        return string.Empty;
      try
      {
        string path = Rootfolder.ToRealPath(item.Url);
        string file = path;
        if (string.IsNullOrEmpty(file))
        {
          msg = StringTable.Get(27260);
          return string.Empty;
        }
        // A path with this string-table prefix is returned without checking that it exists.
        if (file.StartsWith(StringTable.Get(15982)))
          return file;
        if (!File.Exists(file))
        {
          // Retries with platform separators, so a stored "C:\maps\a.png" becomes "C/maps/a.png"
          // where both separators are '/'.
          file = path.Replace(':', Path.VolumeSeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
          // Only a bare file name with no directory part is searched for under `HomeDir`, and the
          // first match wins; with no match, file becomes null.
          if (!File.Exists(file) && string.IsNullOrEmpty(Path.GetDirectoryName(path)))
          {
            FileProperties found = BelviVo.QvxApp.FileOperations.GetFiles(BelviVo.QvxApp.HomeDir, path, false, true).FirstOrDefault();
            file = found?.LocalPathFile;
          }
        }
        if (File.Exists(file))
          return file;
        // If file is null here, folder is null too, `Directory.Exists` is false, and the folder
        // message is used.
        string folder = Path.GetDirectoryName(file);
        if (!Directory.Exists(folder))
        {
          msg = StringTable.Get(27344) + folder;
          return string.Empty;
        }
        // This point is reached only when the folder exists but the file does not.
        msg = AppResources.MessageFileNotFound + StringTable.Get(6586) + item.Url;
        return string.Empty;
      }
      catch (Exception ex)
      {
        msg = ex.Message;
        return string.Empty;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsNewMapAndFolderNotExist(this object a, out string msg)
    {
      msg = string.Empty;
      if (a == null)
        return false;
      MapItem item = (MapItem) a;
      // Online and internal maps need no local file, so they count as found.
      if (item.IsOnlineMap)
        return true;
      if (StandardMaps.IsInternal((IMark) a))
        return true;
      if (item.IsUrlFolder)
      {
        // For folder Urls, the text before the first '{' is taken as the folder, so
        // "D:\tiles\{z}\{x}.png" gives "D:\tiles\".
        string folder = item.Url.Split(new char[] { '{' }).FirstOrDefault();
        if (folder != null)
          return Directory.Exists(folder);
      }
      // Otherwise the result is true only when `GetMapPath` finds the file; on failure msg carries
      // its reason.
      return !string.IsNullOrEmpty(a.GetMapPath(out msg));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ImportProjection(this object a)
    {
      try
      {
        MapItem item = (MapItem) a;
        // Calibrated maps are left alone. Projection is read first, then the worldfile's points.
        // Any exception is swallowed, which can leave the first step applied without the second.
        if (!item.Calibration.IsCalibrated)
        {
          PrjReader.ApplyProjFromPrjFile(item);
          Worldfile.ApplyCalPointsFromWorldfile(item);
        }
      }
      catch (Exception)
      {
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double GetScale(this object a)
    {
      if (a == null)
        return 1d;
      // `First()` throws when there are no tile areas.
      LocationArea area = ((FbB) a).GetTileAreas().First();
      double scale = area.Height / area.Width;
      if (area.Unit != LanraVia.Geo.Units.eUnits.Pixel)
        return 1d;
      // Height over width rounded to two places, so 300 by 400 pixels gives 0.75. Non-pixel units
      // give 1.
      return Math.Round(scale, 2);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsTransparent(this object a) => a is EmptyWorld;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsShadingLayer(this object a) => a is DemShadingLayer;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static FbB GetEditorProjects(this List<FbB> a) => a.Find(l => l.IsVectorLayer());

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsVectorLayer(this object a)
    {
      // Only a vector-layer datatype at draw order 0 qualifies.
      return ((FbB) a).DrawOrder == 0 && ((IMarkEx) ((FbB) a).MarkEx).Datatype == EnumsConsts.eDatatypes.VectorLayer;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsCommonTileMap(this object a) => a is MercatorTileMapSource || a is VectorMapSource;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetHighlighted(this object a, bool value)
    {
      // When this setting is on, nothing is changed here.
      if (BelviVo.QvxApp.Settings.Maps.PMHighlightSelectedInMap)
        return;
      if (a is DrawingLayerVbo)
        return;
      FbB map = (FbB) a;
      // The screen render object may be absent; the world render objects are always updated.
      if (map.RenderObjectScreen != null)
        ((IRenderObject) map.RenderObjectScreen).IsMouseOver = value;
      RenderObjectTools.SetMouseIsOver(map.RenderObjectsWorld, value);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Editable(this object a, object o)
    {
      // Only `CatEx` or `FileEx` targets can be editable, and only when the layer's mark is their
      // child.
      if (o is CatEx || o is FileEx)
        return DbExtensions.IsChildOf((IMarkEx) ((FbB) a).MarkEx, o as IMarkEx);
      return false;
    }

    /// <summary>
    /// Y is flipped against bitmap height: with height 1000, a point at Y 200 becomes 800.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Coordinate PxToLocation(this object a, object p) => ((FbB) a).PixelToCoordinate(new Coordinate(((FbB) a).BitmapSizePixel.Height - ((CalibrationInfo.Point) p).Y.Value, ((CalibrationInfo.Point) p).X.Value, LanraVia.Geo.Units.eUnits.Pixel));

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static LocationArea ScreenBoundsToArea(this object a, object p)
    {
      Rectangle rectangle = a.AreaToRect(p);
      int height = ((FbB) a).BitmapSizePixel.Height;
      // Flips the rectangle back into pixel area units: with height 1000, top 100 and bottom 300
      // give north 900 and south 700.
      return new LocationArea(height - rectangle.Top, rectangle.Left, height - rectangle.Bottom, rectangle.Right)
      {
        Unit = LanraVia.Geo.Units.eUnits.Pixel
      };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Rectangle AreaToRect(this object a, object world)
    {
      FbB map = (FbB) a;
      LocationArea area = (LocationArea) world;
      float[] xs = new float[8];
      float[] ys = new float[8];
      // Projects the four corners and four edge midpoints and takes their bounding box. Edges that
      // bend under projection are then enclosed better than with corners alone.
      map.CoordinateToPixel(area.Northwest, out xs[0], out ys[0]);
      map.CoordinateToPixel(area.NortCenter, out xs[1], out ys[1]);
      map.CoordinateToPixel(area.Northeast, out xs[2], out ys[2]);
      map.CoordinateToPixel(area.WestCenter, out xs[3], out ys[3]);
      map.CoordinateToPixel(area.EastCenter, out xs[4], out ys[4]);
      map.CoordinateToPixel(area.Southwest, out xs[5], out ys[5]);
      map.CoordinateToPixel(area.SouthCenter, out xs[6], out ys[6]);
      map.CoordinateToPixel(area.Southeast, out xs[7], out ys[7]);
      // The int casts truncate toward zero, so fractional pixel edges are cut off, not rounded.
      int left = (int) xs.Min();
      int right = (int) xs.Max();
      int top = (int) ys.Min();
      int bottom = (int) ys.Max();
      return new Rectangle(left, top, right - left, bottom - top);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static LocationArea AreaToPixel(this object a, object world)
    {
      LocationArea area = (LocationArea) world;
      // Areas not in pixel units are returned as they are; pixel areas come back in degrees.
      if (area.Unit != LanraVia.Geo.Units.eUnits.Pixel)
        return area;
      FbB map = (FbB) a;
      Coordinate northwest = map.PixelToCoordinate(area.Northwest);
      Coordinate southwest = map.PixelToCoordinate(area.Southwest);
      Coordinate northeast = map.PixelToCoordinate(area.Northeast);
      Coordinate southeast = map.PixelToCoordinate(area.Southeast);
      Coordinate northCenter = map.PixelToCoordinate(area.NortCenter);
      Coordinate southCenter = map.PixelToCoordinate(area.SouthCenter);
      Coordinate westCenter = map.PixelToCoordinate(area.WestCenter);
      Coordinate eastCenter = map.PixelToCoordinate(area.EastCenter);
      // Each side takes the outermost of its three projected points, so the result encloses all
      // eight.
      LocationArea result = new LocationArea()
      {
        North = new List<double> { northwest.Latitude, northeast.Latitude, northCenter.Latitude }.Max(),
        South = new List<double> { southwest.Latitude, southeast.Latitude, southCenter.Latitude }.Min(),
        West = new List<double> { northwest.Longitude, southwest.Longitude, westCenter.Longitude }.Min(),
        East = new List<double> { northeast.Longitude, southeast.Longitude, eastCenter.Longitude }.Max()
      };
      result.Unit = LanraVia.Geo.Units.eUnits.Degree;
      result.Level = area.Level;
      return result;
    }
  }
}
