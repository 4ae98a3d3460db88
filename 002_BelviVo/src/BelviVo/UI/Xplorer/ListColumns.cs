/*
 * Keeps, for each kind of record shown in the explorer lists, an ordered set of columns with a
 * visible flag, and turns that set into Eto grid columns. Load must run first: it stores the
 * caller's saved layouts, builds the built-in layouts and drops any saved layout whose length no
 * longer matches its built-in one. GetGridcolumns then reads the saved layout, or the built-in one
 * if there is none, and returns only the visible columns in list order. ColumnsContextMenu fills a
 * menu that edits the saved layouts in place and reports each edit through a callback. Both go
 * through TypeToGridColumn, which maps each column kind to its grid column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Localization;
using Newtonsoft.Json;

namespace BelviVo.UI.Xplorer
{
  /// <summary>
  /// All state is static, so every list of the same datatype shares one layout, and every caller
  /// shares the one saved-layout dictionary passed to Load.
  /// </summary>
  public class ListColumns
  {
    /// <summary>
    /// Column kinds, each with an explicit number. Newtonsoft.Json writes an enum as its number by
    /// default, so a saved Column refers to its kind by that number; renumbering a member would
    /// change what a stored layout means.
    /// </summary>
    public enum Type
    {
      IconNameColumn = 1,
      CalibrationColumn = 2,
      UrlColumn = 3,
      AltitudeColumn = 4,
      CoordinateColumn = 5,
      MarkValueColumnNumber = 6,
      CommentColumn = 7,
      SourceColumn = 8,
      Count = 9,
      Length = 10,
      Starttime = 11,
      Duration = 12,
      MarkValueColumnPos = 13,
      TotalDistColumn = 14,
      TotalTimeColumn = 15,
      FpColumn = 16,
      GarminShp = 17,
      DatetimeColumn = 18,
      TimeofdayColumn = 19,
      SpeedColumn = 20,
      SummaryColumn = 21,
      DebugColumnIdParent = 22,
      DebugColumnId = 24,
      HeartbeatColumn = 25,
      StepsperminuteColumn = 26,
      TemperaturColumn = 27,
      PressureColumn = 28,
      DepthColumn = 29,
      LabelColumn = 30,
      DebugColumnTags = 31,
      PoiCatColumn = 32,
      OsmSurface = 33,
      MapScale = 35,
      RecordCreated = 36,
      ProjItemMapPos = 37,
      CourseColumn = 38,
      StyleColumn = 39,
      ThumbColumn = 40,
      ContinentColumn = 41, 
      CountryColumn = 43,
      CountryCodeColumn = 44,
      CityColumn = 45,
      DriveColumn = 46,
      PathColumn = 47,
      FilenameColumn = 48,
      FileSize = 49,
      LinksCount = 50,
      PaceColumn = 51,
      Rating = 52,
      Tags = 53,
      /// <summary>
      /// The Stat_ kinds start at 100 and the GrmTrExt_ kinds at 200; TypeToGridColumn maps each of
      /// them to its own fixed column.
      /// </summary>
      Stat_SpeedMin = 100,
      Stat_SpeedMax = 101,
      Stat_SpeedAvg = 102,
      Stat_SpeedAvgMoving = 103,
      Stat_TimeMoving = 104,
      Stat_TimePaused = 105,
      Stat_AltSumUp = 106,
      Stat_AltSumDown = 107,
      Stat_AltMin = 108,
      Stat_AltMax = 109,
      Stat_HeartbeatsMin = 110,
      Stat_HeartbeatsMax = 111,
      Stat_HeartbeatsAvg = 112,
      Stat_StepsMin = 113,
      Stat_StepsMax = 114,
      Stat_StepsAvg = 115,
      Stat_Sport = 116,
      Stat_Area = 130,
      GrmTrExt_Calories = 200,
      GrmTrExt_AvgCadence = 201,
      GrmTrExt_AltAscent = 202,
      GrmTrExt_AltDescent = 203,
    }

    /// <summary>
    /// One entry of a layout: a column kind and whether the grid shows it. The list's order is the
    /// column order.
    /// </summary>
    public class Column
    {
      private Type _type;
      private bool _visible;

      public Type Type { get { return _type; } set { _type = value; } }
      public bool Visible { get { return _visible; } set { _visible = value; } }
      /// <summary>
      /// A constructor with no parameters, so a deserializer can create a Column and then set Type
      /// and Visible.
      /// </summary>
      public Column() { }
      public Column(Type type, bool visible) { Type = type; Visible = visible; }
      /// <summary>
      /// Clone returns a new Column on each read. Without JsonIgnore, serializing would follow
      /// Clone into a fresh Column at every level and never end.
      /// </summary>
      [JsonIgnore]
      public Column Clone { get { return this.MemberwiseClone() as Column; } }
    }
    /// <summary>
    /// The built-in layouts, one list per datatype. Load fills this, and GetGridcolumns and
    /// ColumnsContextMenu read it; before Load it is null.
    /// </summary>
    private static Dictionary<EnumsConsts.eDatatypes, List<Column>> _defaults;
    /// <summary>
    /// The saved layouts. This is the same dictionary object the caller passed to Load, so the
    /// removals in Load and the edits from the menu happen in the caller's dictionary. It may be
    /// null until ColumnsContextMenu creates one.
    /// </summary>
    public static Dictionary<EnumsConsts.eDatatypes, List<Column>> UserColumns { get; private set; }

    /// <summary>
    /// Stores the saved layouts, rebuilds every built-in layout and then drops stale saved ones.
    /// Calling it again makes a new _defaults dictionary; it does not add to the old one.
    /// </summary>
    public static void Load(Dictionary<EnumsConsts.eDatatypes, List<Column>> userColumns)
    {
      // Stored before the defaults exist. The pruning checks below compare these lists against the
      // defaults built next.
      UserColumns = userColumns;
      _defaults = new Dictionary<EnumsConsts.eDatatypes, List<Column>>();
      // Each _defaults.Add uses a datatype key that occurs once, so the Dictionary.Add calls
      // cannot fail on a duplicate key.
      _defaults.Add(EnumsConsts.eDatatypes.TPRegionItem, new List<Column>() {
        new Column(ListColumns.Type.IconNameColumn, true),
        new Column(ListColumns.Type.MapScale, true),
        new Column(ListColumns.Type.CalibrationColumn, true),
        new Column(ListColumns.Type.UrlColumn, true),
        new Column(ListColumns.Type.Rating, false),
        new Column(ListColumns.Type.RecordCreated, false),
        new Column(ListColumns.Type.LinksCount, false),
        new Column(ListColumns.Type.CommentColumn, false),
      });

      _defaults.Add(EnumsConsts.eDatatypes.GrmPointOfinterest, new List<Column>() {
        new Column(ListColumns.Type.StyleColumn, true),
        new Column(ListColumns.Type.LabelColumn, true),
        new Column(ListColumns.Type.AltitudeColumn, true),
        new Column(ListColumns.Type.CoordinateColumn, true),
        new Column(ListColumns.Type.DatetimeColumn, false),
        new Column(ListColumns.Type.Rating, false),
        new Column(ListColumns.Type.RecordCreated, false),
        new Column(ListColumns.Type.LinksCount, false),
        new Column(ListColumns.Type.CommentColumn, false),
      });

      _defaults.Add(EnumsConsts.eDatatypes.GrmMedia, new List<Column>() {
        new Column(ListColumns.Type.ThumbColumn, true),
        new Column(ListColumns.Type.Rating, true),
        new Column(ListColumns.Type.Tags, false),
        new Column(ListColumns.Type.LabelColumn, true),
        new Column(ListColumns.Type.CoordinateColumn, false),
        new Column(ListColumns.Type.DatetimeColumn, true),
        new Column(ListColumns.Type.ContinentColumn, false),
        new Column(ListColumns.Type.CountryColumn, true),
        new Column(ListColumns.Type.CountryCodeColumn, false),
        new Column(ListColumns.Type.CityColumn, true),
        new Column(ListColumns.Type.DriveColumn, false),
        new Column(ListColumns.Type.PathColumn, false),
        new Column(ListColumns.Type.FilenameColumn, false),
        new Column(ListColumns.Type.FileSize, false),
        new Column(ListColumns.Type.RecordCreated, false),
        new Column(ListColumns.Type.LinksCount, false),
        new Column(ListColumns.Type.CommentColumn, false),
       });

      _defaults.Add(EnumsConsts.eDatatypes.GrmCategory, new List<Column>() {
        new Column(ListColumns.Type.LabelColumn, true),
        new Column(ListColumns.Type.Rating, false),
        new Column(ListColumns.Type.StyleColumn, false),
        new Column(ListColumns.Type.PoiCatColumn, true),
        new Column(ListColumns.Type.CommentColumn, true),
      });

      _defaults.Add(EnumsConsts.eDatatypes.CacheSqliteGpx, new List<Column>() {
        new Column(ListColumns.Type.MarkValueColumnNumber, true),
        new Column(ListColumns.Type.CommentColumn, true),
        new Column(ListColumns.Type.SourceColumn, true),
      });

      _defaults.Add(EnumsConsts.eDatatypes.GpxTrack, new List<Column>() {
        new Column(ListColumns.Type.StyleColumn, true),
        new Column(ListColumns.Type.LabelColumn, true),
        new Column(ListColumns.Type.Count, true),
        new Column(ListColumns.Type.Length, true),
        new Column(ListColumns.Type.Starttime, true),
        new Column(ListColumns.Type.Duration, true),
        new Column(ListColumns.Type.Stat_AltSumUp, false),
        new Column(ListColumns.Type.Stat_AltSumDown, false),
        new Column(ListColumns.Type.Stat_AltMin, false),
        new Column(ListColumns.Type.Stat_AltMax, false),
        new Column(ListColumns.Type.Rating, false),
        new Column(ListColumns.Type.RecordCreated, false),
        new Column(ListColumns.Type.SummaryColumn, false),
        new Column(ListColumns.Type.LinksCount, false),
        new Column(ListColumns.Type.CommentColumn, false),
      });

      _defaults.Add(EnumsConsts.eDatatypes.GpxRoute, new List<Column>() {
        new Column(ListColumns.Type.StyleColumn, true),
        new Column(ListColumns.Type.LabelColumn, true),
        new Column(ListColumns.Type.Count, true),
        new Column(ListColumns.Type.Length, true),
        new Column(ListColumns.Type.Starttime, true),
        new Column(ListColumns.Type.Duration, true),
        new Column(ListColumns.Type.Stat_Sport, false),
        new Column(ListColumns.Type.Stat_SpeedMin, false),
        new Column(ListColumns.Type.Stat_SpeedMax, false),
        new Column(ListColumns.Type.Stat_SpeedAvg, false),
        new Column(ListColumns.Type.Stat_SpeedAvgMoving, false),
        new Column(ListColumns.Type.Stat_TimeMoving, false),
        new Column(ListColumns.Type.Stat_TimePaused, false),
        new Column(ListColumns.Type.Stat_AltSumUp, false),
        new Column(ListColumns.Type.Stat_AltSumDown, false),
        new Column(ListColumns.Type.Stat_AltMin, false),
        new Column(ListColumns.Type.Stat_AltMax, false),
        new Column(ListColumns.Type.Stat_HeartbeatsMin, false),
        new Column(ListColumns.Type.Stat_HeartbeatsMax, false),
        new Column(ListColumns.Type.Stat_HeartbeatsAvg, false),
        new Column(ListColumns.Type.Stat_StepsMin, false),
        new Column(ListColumns.Type.Stat_StepsMax, false),
        new Column(ListColumns.Type.Stat_StepsAvg, false),
        new Column(ListColumns.Type.GrmTrExt_Calories, false),
        new Column(ListColumns.Type.GrmTrExt_AltAscent, false),
        new Column(ListColumns.Type.GrmTrExt_AltDescent, false),
        new Column(ListColumns.Type.Stat_Area, false),
        new Column(ListColumns.Type.Rating, false),
        new Column(ListColumns.Type.RecordCreated, false),
        new Column(ListColumns.Type.SummaryColumn, false),
        new Column(ListColumns.Type.LinksCount, false),
        new Column(ListColumns.Type.CommentColumn, false),
      });

      // Never shown for an OsmRelation datatype by the code here; ColumnsContextMenu copies it in
      // as the other layout for GpxRoute. It holds 32 entries, the same as the GpxRoute layout,
      // but shows sport, average heart rate, average steps and calories by default.
      _defaults.Add(EnumsConsts.eDatatypes.OsmRelation, new List<Column>() {
        new Column(ListColumns.Type.StyleColumn, true),
        new Column(ListColumns.Type.LabelColumn, true),
        new Column(ListColumns.Type.Stat_Sport, true),
        new Column(ListColumns.Type.Count, false),
        new Column(ListColumns.Type.Length, true),
        new Column(ListColumns.Type.Starttime, true),
        new Column(ListColumns.Type.Duration, true),
        new Column(ListColumns.Type.Stat_SpeedMin, false),
        new Column(ListColumns.Type.Stat_SpeedMax, false),
        new Column(ListColumns.Type.Stat_SpeedAvg, false),
        new Column(ListColumns.Type.Stat_SpeedAvgMoving, false),
        new Column(ListColumns.Type.Stat_TimeMoving, false),
        new Column(ListColumns.Type.Stat_TimePaused, false),
        new Column(ListColumns.Type.Stat_AltSumUp, false),
        new Column(ListColumns.Type.Stat_AltSumDown, false),
        new Column(ListColumns.Type.Stat_AltMin, false),
        new Column(ListColumns.Type.Stat_AltMax, false),
        new Column(ListColumns.Type.Stat_HeartbeatsMin, false),
        new Column(ListColumns.Type.Stat_HeartbeatsMax, false),
        new Column(ListColumns.Type.Stat_HeartbeatsAvg, true),
        new Column(ListColumns.Type.Stat_StepsMin, false),
        new Column(ListColumns.Type.Stat_StepsMax, false),
        new Column(ListColumns.Type.Stat_StepsAvg, true),
        new Column(ListColumns.Type.GrmTrExt_Calories, true),
        new Column(ListColumns.Type.GrmTrExt_AltAscent, false),
        new Column(ListColumns.Type.GrmTrExt_AltDescent, false),
        new Column(ListColumns.Type.Stat_Area, false),
        new Column(ListColumns.Type.Rating, false),
        new Column(ListColumns.Type.RecordCreated, false),
        new Column(ListColumns.Type.SummaryColumn, false),
        new Column(ListColumns.Type.LinksCount, false),
        new Column(ListColumns.Type.CommentColumn, false),
      });

      // This layout has 10 entries, so a saved GpxWaypoint layout of any other length is dropped
      // by the check further down.
      _defaults.Add(EnumsConsts.eDatatypes.GpxWaypoint, new List<Column>() {
        new Column(ListColumns.Type.StyleColumn, true),
        new Column(ListColumns.Type.LabelColumn, true),
        new Column(ListColumns.Type.AltitudeColumn, false),
        new Column(ListColumns.Type.CoordinateColumn, false), 
        new Column(ListColumns.Type.MarkValueColumnPos, true),
        new Column(ListColumns.Type.TotalDistColumn, true),
        new Column(ListColumns.Type.TotalTimeColumn, true),
        new Column(ListColumns.Type.GarminShp, true),
          new Column(ListColumns.Type.LinksCount, false),
        new Column(ListColumns.Type.CommentColumn, true),
      });

      // 20 entries; the layout offered as the other choice for these lists, OsmWay, has 19 because
      // it leaves out Rating.
      _defaults.Add(EnumsConsts.eDatatypes.GpxTrackpoint, new List<Column>() {
        new Column(ListColumns.Type.MarkValueColumnPos, true),
        new Column(ListColumns.Type.FpColumn, true),
        new Column(ListColumns.Type.CoordinateColumn, true),
        new Column(ListColumns.Type.DatetimeColumn, false),
        new Column(ListColumns.Type.TimeofdayColumn, true),
        new Column(ListColumns.Type.AltitudeColumn, true),
        new Column(ListColumns.Type.SpeedColumn, true),
        new Column(ListColumns.Type.CourseColumn, true),
        new Column(ListColumns.Type.TotalDistColumn, false),
        new Column(ListColumns.Type.TotalTimeColumn, false),
        new Column(ListColumns.Type.PaceColumn, false),
        new Column(ListColumns.Type.HeartbeatColumn, false),
        new Column(ListColumns.Type.StepsperminuteColumn, false),
        new Column(ListColumns.Type.TemperaturColumn, false),
        new Column(ListColumns.Type.PressureColumn, false),
        new Column(ListColumns.Type.DepthColumn, false),
        new Column(ListColumns.Type.OsmSurface, false),
        new Column(ListColumns.Type.Rating, false),
        new Column(ListColumns.Type.LinksCount, false),
        new Column(ListColumns.Type.CommentColumn, false),
      });

      // Only read as the other layout for GpxTrackpoint in ColumnsContextMenu.
      _defaults.Add(EnumsConsts.eDatatypes.OsmWay, new List<Column>() {
        new Column(ListColumns.Type.MarkValueColumnPos, true),
        new Column(ListColumns.Type.FpColumn, false),
        new Column(ListColumns.Type.CoordinateColumn, false),
        new Column(ListColumns.Type.DatetimeColumn, false),
        new Column(ListColumns.Type.TimeofdayColumn, true),
        new Column(ListColumns.Type.AltitudeColumn, true),
        new Column(ListColumns.Type.SpeedColumn, true),
        new Column(ListColumns.Type.CourseColumn, false),
        new Column(ListColumns.Type.TotalDistColumn, false),
        new Column(ListColumns.Type.TotalTimeColumn, false),
        new Column(ListColumns.Type.PaceColumn, true),
        new Column(ListColumns.Type.HeartbeatColumn, true),
        new Column(ListColumns.Type.StepsperminuteColumn, true),
        new Column(ListColumns.Type.TemperaturColumn, false),
        new Column(ListColumns.Type.PressureColumn, false),
        new Column(ListColumns.Type.DepthColumn, false),
        new Column(ListColumns.Type.OsmSurface, false),
        new Column(ListColumns.Type.LinksCount, false),
        new Column(ListColumns.Type.CommentColumn, false),
      });

      _defaults.Add(EnumsConsts.eDatatypes.ProjItemFolder, new List<Column>() {
        new Column(ListColumns.Type.IconNameColumn, true),
        new Column(ListColumns.Type.ProjItemMapPos, true),
        new Column(ListColumns.Type.CommentColumn, true),
        new Column(ListColumns.Type.SummaryColumn, false),
        new Column(ListColumns.Type.RecordCreated, false),
      });

      _defaults.Add(EnumsConsts.eDatatypes.Project, new List<Column>() {
        new Column(ListColumns.Type.IconNameColumn, true),
        new Column(ListColumns.Type.SummaryColumn, false),
        new Column(ListColumns.Type.RecordCreated, false),
        new Column(ListColumns.Type.LinksCount, false),
        new Column(ListColumns.Type.CommentColumn, true),
      });

      _defaults.Add(EnumsConsts.eDatatypes.ProjItemLink, new List<Column>() {
        new Column(ListColumns.Type.StyleColumn, true),
        new Column(ListColumns.Type.LabelColumn, true),
        new Column(ListColumns.Type.SummaryColumn, false),
        new Column(ListColumns.Type.RecordCreated, false),
        new Column(ListColumns.Type.LinksCount, false),
        new Column(ListColumns.Type.CommentColumn, true),
      });


      // Update Columns if necessary
      if (UserColumns != null && UserColumns.ContainsKey(EnumsConsts.eDatatypes.GpxWaypoint) && UserColumns[EnumsConsts.eDatatypes.GpxWaypoint].Count != _defaults[EnumsConsts.eDatatypes.GpxWaypoint].Count)
      {
        // A saved layout is judged only by its length. A saved list with the same number of
        // entries but different kinds is kept. Removing the entry makes GetGridcolumns fall back
        // to the default, so a new or removed default column shows up for users with an old saved
        // list.
        UserColumns.Remove(EnumsConsts.eDatatypes.GpxWaypoint);
      }
      if (UserColumns != null && UserColumns.ContainsKey(EnumsConsts.eDatatypes.ProjItemFolder) && UserColumns[EnumsConsts.eDatatypes.ProjItemFolder].Count != _defaults[EnumsConsts.eDatatypes.ProjItemFolder].Count)
      {
        UserColumns.Remove(EnumsConsts.eDatatypes.ProjItemFolder);
      }
      if (UserColumns != null && UserColumns.ContainsKey(EnumsConsts.eDatatypes.GpxTrackpoint) && UserColumns[EnumsConsts.eDatatypes.GpxTrackpoint].Count != _defaults[EnumsConsts.eDatatypes.GpxTrackpoint].Count)
      {
        UserColumns.Remove(EnumsConsts.eDatatypes.GpxTrackpoint);
      }
      // A length change in the point-of-interest layout also drops four other saved layouts, even
      // if their own lengths still match. These four removals do not depend on the checks for
      // those types that follow.
      if (UserColumns != null && UserColumns.ContainsKey(EnumsConsts.eDatatypes.GrmPointOfinterest) && UserColumns[EnumsConsts.eDatatypes.GrmPointOfinterest].Count != _defaults[EnumsConsts.eDatatypes.GrmPointOfinterest].Count)
      {
        UserColumns.Remove(EnumsConsts.eDatatypes.GrmPointOfinterest);
        UserColumns.Remove(EnumsConsts.eDatatypes.TPRegionItem);
        UserColumns.Remove(EnumsConsts.eDatatypes.GpxTrack);
        UserColumns.Remove(EnumsConsts.eDatatypes.GpxRoute);
        UserColumns.Remove(EnumsConsts.eDatatypes.GpxTrackpoint);
      }
      if (UserColumns != null && UserColumns.ContainsKey(EnumsConsts.eDatatypes.GrmMedia) && UserColumns[EnumsConsts.eDatatypes.GrmMedia].Count != _defaults[EnumsConsts.eDatatypes.GrmMedia].Count)
      {
        UserColumns.Remove(EnumsConsts.eDatatypes.GrmMedia);
      }
      // The GpxRoute check also accepts a list copied from the OsmRelation layout, since both have
      // 32 entries. A GpxTrackpoint list copied from OsmWay (19 against 20) is dropped by the
      // GpxTrackpoint check above on the next Load.
      if (UserColumns != null && UserColumns.ContainsKey(EnumsConsts.eDatatypes.GpxRoute) && UserColumns[EnumsConsts.eDatatypes.GpxRoute].Count != _defaults[EnumsConsts.eDatatypes.GpxRoute].Count)
      {
        UserColumns.Remove(EnumsConsts.eDatatypes.GpxRoute);
      }
      if (UserColumns != null && UserColumns.ContainsKey(EnumsConsts.eDatatypes.GpxTrack) && UserColumns[EnumsConsts.eDatatypes.GpxTrack].Count != _defaults[EnumsConsts.eDatatypes.GpxTrack].Count)
      {
        UserColumns.Remove(EnumsConsts.eDatatypes.GpxTrack);
      }
      if (UserColumns != null && UserColumns.ContainsKey(EnumsConsts.eDatatypes.GrmMedia) && UserColumns[EnumsConsts.eDatatypes.GrmMedia].Count != _defaults[EnumsConsts.eDatatypes.GrmMedia].Count)
      {
        UserColumns.Remove(EnumsConsts.eDatatypes.GrmMedia);
      }
    }

    /// <summary>
    /// Builds the grid columns for one datatype. Load must have run first, and a datatype with no
    /// default entry throws KeyNotFoundException from the dictionary indexer.
    /// </summary>
    public static List<GridColumn> GetGridcolumns(EnumsConsts.eDatatypes TplType)
    {
      // A saved layout wins over the default for the whole list; the two are not merged column by
      // column.
      var colList = (UserColumns != null && UserColumns.ContainsKey(TplType) ? UserColumns[TplType] : _defaults[TplType]);
      var r = new List<GridColumn>();
      foreach (var col in colList)
      {
        // Hidden columns are skipped and the rest keep list order. For example, the GpxWaypoint
        // default yields eight columns: it leaves out Altitude and Coordinate, which are off.
        if (col.Visible) r.Add(TypeToGridColumn(col.Type));
      }
      return r;
    }

    /// <summary>
    /// Adds one check item per column of the datatype's layout to the given menu, plus reset or
    /// layout-switch actions. Any change calls the callback, and the caller must rebuild the grid
    /// itself. The parameters are typed object and cast below, so a menu that is not a
    /// MenuItemCollection or a callback that is not a System.Action throws InvalidCastException.
    /// </summary>
    public static void ColumnsContextMenu(object menu, EnumsConsts.eDatatypes datatype, object action)
    {
      var items = (MenuItemCollection)menu;
      var onChanged = (System.Action)action;
      // A datatype with no built-in layout gets no menu items at all.
      if (!_defaults.ContainsKey(datatype)) return;
      if (UserColumns == null) UserColumns = new Dictionary<EnumsConsts.eDatatypes, List<Column>>();
      // This is checked before the copy below is added, so it tells whether a saved layout existed
      // before this call. The reset item at the end depends on it.
      bool isUserColumns = UserColumns.ContainsKey(datatype);
      if (!isUserColumns)
      {
        // Opening the menu turns the datatype's layout into a saved one, even if nothing gets
        // toggled. The Clone copies keep the checkbox handlers from changing the Column objects in
        // _defaults.
        UserColumns.Add(datatype, _defaults[datatype].Select(c => c.Clone).ToList());
      }

      // sub-menu for toggling columns
      foreach (var col in UserColumns[datatype])
      {
        // A grid column is built here only to read its header, so the menu text matches the grid
        // header.
        var hdr = TypeToGridColumn(col.Type).HeaderText;
        var item = new CheckMenuItem() { Text = hdr };
        item.Checked = col.Visible;
        // The handler writes straight into the Column inside UserColumns, so GetGridcolumns sees
        // the new Visible value at once. The callback runs after the write so the rebuild reads
        // the new state.
        item.CheckedChanged += (s, e) =>
        {
          col.Visible = item.Checked;
          onChanged.Invoke();
        };
        items.Add(item);
      }

      // Track points and routes get a reset item and a layout-switch item at the top. They also
      // return early, so the reset item added at the end for other datatypes never appears for
      // them.
      if (datatype == EnumsConsts.eDatatypes.GpxRoute || datatype == EnumsConsts.eDatatypes.GpxTrackpoint)
      {
        var switchItem = new ButtonMenuItem() { Text = Wj.SJ0.Q903(145768) };
        switchItem.Click += (s, e) =>
        {
          UserColumns.Remove(datatype);
          // A route switches to the OsmRelation layout and a track point to the OsmWay layout. The
          // copy replaces the saved entry under the route or track-point key; it is never stored
          // under the OsmRelation or OsmWay key.
          var alternative = datatype == EnumsConsts.eDatatypes.GpxRoute ? EnumsConsts.eDatatypes.OsmRelation : EnumsConsts.eDatatypes.OsmWay;
          // Clones are taken again so that later toggles do not change the OsmRelation or OsmWay
          // defaults.
          UserColumns.Add(datatype, _defaults[alternative].Select(c => c.Clone).ToList());
          onChanged.Invoke();
        };
        var resetItem = new ButtonMenuItem();
        // The reset text ends with the enum name of the datatype, for example GpxRoute.
        resetItem.Text = Wj.SJ0.Q903(145802) + datatype.ToString();
        resetItem.Click += (s, e) =>
        {
          // Removing the saved entry is the whole reset: GetGridcolumns falls back to the default,
          // and the next menu opening copies the default again.
          UserColumns.Remove(datatype);
          onChanged.Invoke();
        };
        // Each Insert at index 0 pushes the earlier items down, so the final order is reset,
        // switch, separator, then the column check items.
        items.Insert(0, new SeparatorMenuItem());
        items.Insert(0, switchItem);
        items.Insert(0, resetItem);
        return;
      }
      // A reset item appears only when a saved layout existed before this call. The first time the
      // menu opens for a datatype with no saved layout, the copy is made but no reset is offered;
      // the next opening shows it.
      if (isUserColumns)
      {
        var item = new ButtonMenuItem();
        item.Text = Wj.SJ0.Q903(145822);
        item.Click += (s, e) =>
        {
          UserColumns.Remove(datatype);
          onChanged.Invoke();
        };
        items.Add(new SeparatorMenuItem());
        items.Add(item);
      }
    }

    /// <summary>
    /// Maps a column kind to its grid column. Most kinds return a PresenterExtensions member. The
    /// others go through SummaryValueColumn with a lookup string, an optional second text and an
    /// alignment. A value that matches no case gets null.
    /// </summary>
    private static GridColumn TypeToGridColumn(Type type)
    {
      switch (type)
      {
        case Type.IconNameColumn: return PresenterExtensions.ImageTextIconNameColumn;
        case Type.CalibrationColumn: return PresenterExtensions.CalibrationColumn;
        case Type.UrlColumn: return PresenterExtensions.UrlColumn;
        case Type.AltitudeColumn: return PresenterExtensions.AltitudeColumn;
        case Type.CoordinateColumn: return PresenterExtensions.CoordinateColumn;
        // Numeric summary values, such as the mark number and position and the per-point heart
        // rate, cadence, temperature, pressure and depth, are right-aligned; text values such as
        // tags, places, paths, categories and surface are left-aligned.
        case Type.MarkValueColumnNumber: return PresenterExtensions.SummaryValueColumn(Wj.SJ0.Q903(145836), null, TextAlignment.Right);
        case Type.CommentColumn: return PresenterExtensions.CommentColumn;
        case Type.LabelColumn: return PresenterExtensions.NameColumn;
        case Type.SourceColumn: return PresenterExtensions.SourceColumn;
        case Type.Count: return PresenterExtensions.StatisticCount;
        case Type.Length: return PresenterExtensions.StatisticLength;
        case Type.Starttime: return PresenterExtensions.StatisticStarttime;
        case Type.Duration: return PresenterExtensions.StatisticDuration;
        case Type.MarkValueColumnPos: return PresenterExtensions.SummaryValueColumn(Wj.SJ0.Q903(145852), null, TextAlignment.Right);
        case Type.TotalDistColumn: return PresenterExtensions.TotalDistColumn;
        case Type.TotalTimeColumn: return PresenterExtensions.TotalTimeColumn;
        case Type.FpColumn: return PresenterExtensions.FpColumn;
        case Type.GarminShp: return PresenterExtensions.GarminShpColumn;
        case Type.DatetimeColumn: return PresenterExtensions.DatetimeLocalColumn;
        case Type.TimeofdayColumn: return PresenterExtensions.TimeofdayColumn;
        case Type.SpeedColumn: return PresenterExtensions.SpeedColumn;
        case Type.CourseColumn: return PresenterExtensions.CourseColumn;
        case Type.SummaryColumn: return PresenterExtensions.SummaryColumn;
        // The three debug kinds share the PDe builder and differ only in the string passed to it.
        case Type.DebugColumnIdParent: return PresenterExtensions.PDe(Wj.SJ0.Q903(145862));
        case Type.DebugColumnId: return PresenterExtensions.PDe(Wj.SJ0.Q903(145882));
        case Type.DebugColumnTags: return PresenterExtensions.PDe(Wj.SJ0.Q903(145214));
        case Type.StyleColumn: return PresenterExtensions.StyleColumn;
        case Type.ThumbColumn: return PresenterExtensions.ThumbColumn;
        case Type.Rating: return PresenterExtensions.RatingColumn;
        // For Tags and OsmSurface, the same lookup string is passed for both text arguments; the
        // place and file kinds pass an AppResources text as the second argument instead.
        case Type.Tags: return PresenterExtensions.SummaryValueColumn(Wj.SJ0.Q903(145214), Wj.SJ0.Q903(145214), TextAlignment.Left);
        case Type.ContinentColumn: return PresenterExtensions.SummaryValueColumn(Wj.SJ0.Q903(145890), AppResources.TextContinent, TextAlignment.Left);
        case Type.CountryColumn: return PresenterExtensions.SummaryValueColumn(Wj.SJ0.Q903(145912), AppResources.TextCountry, TextAlignment.Left);
        case Type.CountryCodeColumn: return PresenterExtensions.SummaryValueColumn(Wj.SJ0.Q903(145930), AppResources.TextCountryCode, TextAlignment.Left);
        case Type.CityColumn: return PresenterExtensions.SummaryValueColumn(Wj.SJ0.Q903(145956), AppResources.TextCity, TextAlignment.Left);
        case Type.DriveColumn: return PresenterExtensions.SummaryValueColumn(Wj.SJ0.Q903(145968), AppResources.TextDrive, TextAlignment.Left);
        case Type.PathColumn: return PresenterExtensions.SummaryValueColumn(Wj.SJ0.Q903(145982), AppResources.TextDbFolder, TextAlignment.Left);
        case Type.FilenameColumn: return PresenterExtensions.SummaryValueColumn(Wj.SJ0.Q903(145994), AppResources.MenuFile, TextAlignment.Left);
        case Type.FileSize: return PresenterExtensions.SizeBytesColumn;
        case Type.LinksCount: return PresenterExtensions.LinksCountColumn;
        case Type.PaceColumn: return PresenterExtensions.PaceColumn;
        case Type.HeartbeatColumn: return PresenterExtensions.SummaryValueColumn(Wj.SJ0.Q903(146014), AppResources.TextHeartbeats, TextAlignment.Right);
        case Type.StepsperminuteColumn: return PresenterExtensions.SummaryValueColumn(Wj.SJ0.Q903(146056), AppResources.TextCadence, TextAlignment.Right);
        case Type.TemperaturColumn: return PresenterExtensions.SummaryValueColumn(Wj.SJ0.Q903(146088), AppResources.TextTemperature, TextAlignment.Right);
        case Type.PressureColumn: return PresenterExtensions.SummaryValueColumn(Wj.SJ0.Q903(146114), AppResources.TextPressure, TextAlignment.Right);
        case Type.DepthColumn: return PresenterExtensions.SummaryValueColumn(Wj.SJ0.Q903(146134), AppResources.TextDepth, TextAlignment.Right);
        case Type.PoiCatColumn: return PresenterExtensions.SummaryValueColumn(Wj.SJ0.Q903(134824), AppResources.TextCategorie, TextAlignment.Left);
        case Type.OsmSurface: return PresenterExtensions.SummaryValueColumn(Wj.SJ0.Q903(146148), Wj.SJ0.Q903(146148), TextAlignment.Left);
        case Type.MapScale: return PresenterExtensions.ScaleColumn;
        case Type.RecordCreated: return PresenterExtensions.RecordCreatedColumn;
        case Type.ProjItemMapPos: return PresenterExtensions.ProjItemMapPosColumn;
        case Type.Stat_SpeedMin: return PresenterExtensions.SpeedMinColumn;
        case Type.Stat_SpeedMax: return PresenterExtensions.SpeedMaxColumn;
        case Type.Stat_SpeedAvg: return PresenterExtensions.SpeedAvgColumn;
        case Type.Stat_SpeedAvgMoving: return PresenterExtensions.SpeedAvgMovingColumn;
        case Type.Stat_TimeMoving: return PresenterExtensions.TimeMovingColumn;
        case Type.Stat_TimePaused: return PresenterExtensions.TimePausedColumn;
        case Type.Stat_AltSumUp: return PresenterExtensions.AltSumUpColumn;
        case Type.Stat_AltSumDown: return PresenterExtensions.AltSumDownColumn;
        case Type.Stat_AltMin: return PresenterExtensions.AltMinColumn;
        case Type.Stat_AltMax: return PresenterExtensions.AltMaxColumn;
        case Type.Stat_HeartbeatsMin: return PresenterExtensions.HeartbeatsMinColumn;
        case Type.Stat_HeartbeatsMax: return PresenterExtensions.HeartbeatsMaxColumn;
        case Type.Stat_HeartbeatsAvg: return PresenterExtensions.HeartbeatsAvgColumn;
        case Type.Stat_StepsMin: return PresenterExtensions.StepsMinColumn;
        case Type.Stat_StepsMax: return PresenterExtensions.StepsMaxColumn;
        case Type.Stat_StepsAvg: return PresenterExtensions.StepsAvgColumn;
        case Type.Stat_Sport: return PresenterExtensions.SportColumn;
        case Type.GrmTrExt_Calories: return PresenterExtensions.GarminTrackExtCaloriesColumn;
        case Type.GrmTrExt_AvgCadence: return PresenterExtensions.GarminTrackExtAvgCadenceColumn;
        case Type.GrmTrExt_AltAscent: return PresenterExtensions.GarminTrackExtAscentMetersColumn;
        case Type.GrmTrExt_AltDescent: return PresenterExtensions.GarminTrackExtDescentMetersColumn;
        case Type.Stat_Area: return PresenterExtensions.AreaColumn;
      }
      // Reached only for an enum value with no case above, for example a number cast to Type that
      // no member has.
      return null;
    }
  }
}
