/*
 * Keeps the open map controls with toolbars and builds the commands that open other maps through
 * Automap, by scale or in general, and that show the recently shown items. New maps come from
 * CreateNew or OpenInNewWindow: each is titled by its position, the project manager is asked to
 * rebuild its tree, and every map's render loop is told that the window count changed. Closing a
 * single map does the same after the base class removes it. CreateProject walks the maps in order
 * and turns each map's loaded marks and cursor into project items keyed by window index, and
 * OpenMapProject reverses this. SaveSettings stores that project as the last session,
 * InitializeAtStart reloads it, and the recent list lives in the shared map settings.
 */
using Eto.Drawing;
using Eto.Forms;
using QvLoc.Resources;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Maps.MapHelpers;
using LanraVia.Localization;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Controls;
using BelviVo.UI.Icons;
using BelviVo.UI.Map;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;
using SylaNor.Maps;
using SylaNor.Maps.OTK;
using SylaNor.Maps.World;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelviVo.UI.Maps
{
  /// <summary>
  /// Manages all Maps-Controls (MapControlWithTiles).
  /// Handles their project, settings, etc
  /// </summary>
  public class MapsManager : AllControls<MapControlWithToolbar>
  {
    /// <summary>
    /// Assigned once by the constructor. The handlers act on whatever maps exist when they are
    /// invoked, not on those open at construction.
    /// </summary>
    public StatusButtonEx OpenOtherMapLargerScaleCommand;
    public StatusButtonEx OpenOtherMapLargestScaleCommand;
    public StatusButtonEx OpenOtherMapSmallerScaleCommand;
    public StatusButtonEx OpenOtherMapSmallestScaleCommand;
    public StatusButtonEx OpenOtherMapCommand;
    public StatusButtonEx ShowRecentCommand;

    /// <summary>
    /// Global Maps-Manager
    /// </summary>
    public MapsManager()
    {
      // The diagnose report is registered before the commands are built, so it is in place before
      // any map can be created.
      GLDiagnose.AddReport(QvxApp.Diagnose);
      CreateCommands();
    }

    private void CreateCommands()
    {
      ShowRecentCommand = new StatusButtonEx(delegate (object s, EventArgs e)
      {
        // The handler goes through QvxApp.MapsManager rather than this instance, so it acts on the
        // manager the application holds.
        QvxApp.MapsManager.ShowRecent();
      })
      { Text = AppResources.RecentItems + Wj.SJ0.Q903(346), Image = (Image)IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(142528), 0, 2), ToolbarGroup = Wj.SJ0.Q903(142558), AllowedInitially = Wj.Qjd.OnlyQvNotEr };
      OpenOtherMapCommand = new StatusButtonEx(async delegate (object s, EventArgs e)
      {
        await Automap.ShowInMap(Automap.WhatMap.All);
      })
      { Text = Resources7.r3426 + Wj.SJ0.Q903(346), ToolTip = Resources7.r3426 + Wj.SJ0.Q903(142570), Shortcut = Keys.F5, Image = (Image)IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(142584), 0, 2), ToolbarGroup = Wj.SJ0.Q903(142558) };

      OpenOtherMapLargerScaleCommand = new StatusButtonEx(async delegate (object s, EventArgs e)
      {
        await Automap.ShowInMap(Automap.WhatMap.LargerScale);
      })
      { Text = Resources7.r0932, Shortcut = Keys.I | CommandManager.ControlKey };
      OpenOtherMapLargestScaleCommand = new StatusButtonEx(async delegate (object s, EventArgs e)
      {
        await Automap.ShowInMap(Automap.WhatMap.LargestScale);
      })
      { Text = Resources7.r0973, Shortcut = Keys.I | CommandManager.ControlKey | Keys.Shift };

      OpenOtherMapSmallerScaleCommand = new StatusButtonEx(async delegate (object s, EventArgs e)
      {
        await Automap.ShowInMap(Automap.WhatMap.SmallerScale);
      })
      { Text = Resources7.r0931, Shortcut = Keys.O | CommandManager.ControlKey };
      OpenOtherMapSmallestScaleCommand = new StatusButtonEx(async delegate (object s, EventArgs e)
      {
        await Automap.ShowInMap(Automap.WhatMap.SmallestScale);
      })
      { Text = Resources7.r0972, Shortcut = Keys.O | CommandManager.ControlKey | Keys.Shift };
    }

    /// <summary>
    /// Create a new map.
    /// </summary>
    public override async Task<MapControlWithToolbar> CreateNew(UID content = null)
    {
      // When the diagnose check returns false, no map is created and null is returned, so callers
      // must accept null.
      if (!GLDiagnose.ShowMessage())
        return null;
      try
      {
        var mapControl = await base.CreateNew(content);
        // The index is read after the base class has added the control, so the first map gets the
        // suffix 1 and the third map gets 3.
        int index = IndexOf(mapControl);
        mapControl.Title = AppResources.TextDbMap + Wj.SJ0.Q903(902) + (index + 1).ToString();
        UpdateProjectManager();
        NotifyMapWindowCountChanged();
        ((MultiControlPanel)ControlContainer).AddControl(mapControl, index);
        return mapControl;
      }
      catch (Exception ex)
      {
        // Any failure while creating, titling or placing the map is shown as an error message, and
        // null is returned instead of the exception.
        Helper.Message(LanraVia.HelperX.CreateExeptionMessage(ex, false, null), MessageBoxType.Error);
        return null;
      }
    }

    /// <summary>
    /// Create a new map in its own window
    /// </summary>
    private async Task OpenInNewWindow()
    {
      // Unlike CreateNew, this path skips the diagnose check and the panel, and hosts the map in
      // its own resizable 700 by 550 form.
      var newmap = await base.CreateNew(null);
      int index = IndexOf(newmap);
      newmap.Title = AppResources.TextDbMap + Wj.SJ0.Q903(902) + (index + 1).ToString();
      UpdateProjectManager();
      NotifyMapWindowCountChanged();
      var form = new FormEx(Wj.SJ0.Q903(185252), newmap, true, true);
      form.Size = new Size(700, 550);
      form.Maximizable = true;
      form.Minimizable = true;
      // Closing the form routes through this manager's Close, so the list, the project tree and
      // the render loops stay in step with the open windows.
      form.Closed += delegate (object s, EventArgs e) { Close((IControl)newmap); };
      form.Show();
    }

    public override void Close()
    {
      // The shared instance is cleared before the base close, so later UpdateProjectManager or
      // SaveProject calls find null and do nothing.
      ProjectManagerControl.Instance = null;
      base.Close();
    }

    public override void Close(IControl control)
    {
      base.Close(control);
      // While _terminating is true, the tree rebuild and render notification are skipped for each
      // closed map.
      if (_terminating)
        return;
      UpdateProjectManager();
      NotifyMapWindowCountChanged();
    }

    private void NotifyMapWindowCountChanged()
    {
      NotifyRenderLoop(eRenderLoopFlags.MapWindowCountChanged);
    }

    /// <summary>
    /// Get index of map control by its unique id
    /// </summary>
    /// <param name="mapcontroluid">MapControlWithToolbar.UniqueId</param>
    /// <returns></returns>
    public int IndexOf(int mapcontroluid)
    {
      // An unknown id yields a null control, and the base IndexOf then reports it as not found.
      MapControlWithToolbar mapControl = this.FirstOrDefault((m) => m.UniqueId == mapcontroluid);
      return base.IndexOf(mapControl);
    }

    public void UpdateProjectManager()
    {
      // Both this method and SaveProject do nothing when no project manager control exists.
      var m = ProjectManagerControl.Instance;
      if (m != null)
        m.RequestRebuildTree();
    }

    public void SaveProject()
    {
      var m = ProjectManagerControl.Instance;
      if (m != null)
        m.p82();
    }

    /// <summary>
    /// Show context menu of a map control.
    /// </summary>
    public void ShowContextMenu(MapControlWithToolbar mapControl, Control attachto)
    {
      try
      {
        var cm = new ContextMenuEx();
        // Wrapped in Action<bool>, the async delegate returns to the panel before the new map
        // exists.
        Action<bool> openMap = async delegate (bool external)
        {
          if (external)
            await OpenInNewWindow();
          else
            await CreateNew(null);
        };
        Action closeMap = delegate () { this.Close((IControl)mapControl); };
        ((MultiControlPanel)ControlContainer).AddMapWindowControls(cm, openMap, closeMap, mapControl);
        // The basemap of the map's layer becomes the selection for which the command manager
        // updates its commands, with the map context menu as the creator.
        var basemap = (Wj.FbB)(mapControl._mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetMapForm) as IMapControlQvx1).Layer.Basemap;
        QvxApp.CommandManager.UpdateCommands(new Selection(basemap.MarkEx), null, SelectionCreator.MapContextMenu);
        // RemoveAllFromMap goes just before the last item the panel added, and Info goes first.
        // With 5 items, the new item lands at index 4, ahead of the former last item.
        int count = cm.Items.Count;
        cm.Items.Insert(count - 1, QvxApp.CommandManager.RemoveAllFromMapCommand);
        cm.Items.Insert(0, QvxApp.CommandManager.InfoCommand);
        cm.ShowItems(attachto);
      }
      catch (Exception)
      {
      }
    }

    public void ZoomInMap(IMarkEx value)
    {
      foreach (var mapControl in this)
      {
        // Every map containing the mark is moved, not just the first. Point marks are centred, and
        // other marks fill the view with their bounding box.
        if (!mapControl._mapControlQvm3.ContainsMark(value))
          continue;
        if (value.Mark is IMarkPoint)
          mapControl._mapControlQvm3.Center = (value.Mark as IMarkPoint).Coordinate;
        else
          mapControl._mapControlQvm3.CurrentVisibleMapDetail = value.BoundingBox;
      }
    }

    /// <summary>
    /// Get the map window showing the mark
    /// </summary>
    /// <param name="markex">Mark</param>
    /// <param name="mapControlQvm3">Map control or null</param>
    /// <returns>first window with the mark or null.</returns>
    public Wj.FbB CreateOrGetMapWindow(IMarkEx markex, out IMapControlQvm3 mapControlQvm3)
    {
      if (markex == null)
      {
        mapControlQvm3 = null;
        return null;
      }
      foreach (var mapControl in this)
      {
        // Maps are asked in list order. The first map whose ScrollCursorIntoView command returns a
        // Wj.FbB wins, and its map control is passed out alongside it.
        var mark = mapControl._mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.ScrollCursorIntoView, markex) as Wj.FbB;
        if (mark != null)
        {
          mapControlQvm3 = mapControl._mapControlQvm3;
          return mark;
        }
      }
      mapControlQvm3 = null;
      return null;
    }

    /// <summary>
    /// Close all maps and start with a new one
    /// </summary>
    public void ResetMaps()
    {
      // base.Close is used so the tree rebuild and notification run once at the end instead of
      // after each map. The loop always takes this[0] because each close shifts the list.
      while (Count > 0)
        base.Close((IControl)this[0]);
      // With no stored session, InitializeAtStart falls back to the default session when sessions
      // are remembered.
      QvxApp.Settings.Maps.LastSession = null;
      // The task is not awaited. CreateNew rebuilds the tree and notifies again when it completes,
      // while the calls below cover the closed maps at once.
      _ = CreateNew(null);
      UpdateProjectManager();
      NotifyMapWindowCountChanged();
    }

    public async Task CreateAndSetProject(ProjectEx projectex)
    {
      // The project is loaded on the calling UI thread, which its map controls and messages
      // need; each map it creates is awaited before it is used.
      await OpenMapProject(projectex); // Open map project async so that the dialog doesn't stop
    }

    async Task OpenMapProject(ProjectEx projectex)
    {
      try
      {
        // Tree updates are suspended while windows load and are resumed in the finally block, even
        // when loading fails or returns early.
        var pm = ProjectManagerControl.Instance;
        if (pm != null)
          pm.SetSuspended(true);
        foreach (var w in projectex.GetMapwindows())
        {
          // Project window indices are taken as dense and ascending. When an index is past the
          // current count, exactly one map is created and awaited, and then this[w] is used. A
          // gap such as 0 then 2 with one open map would therefore index out of range, and the
          // exception is swallowed below.
          if (w >= Count)
          {
            await CreateNew(null);
            // If creation added no map at all, loading stops here. The current project is then
            // left unchanged.
            if (Count == 0)
              return;
          }
          var mapControl = this[w];
          var mainmap = projectex.GetMainMap(w);
          if (mainmap != null)
          {
            // The world mode and the globe button are set together so the toolbar matches the map.
            mapControl._mapControlQvm3.Worldmode = mainmap.Worldmode;
            mapControl.Globe3DCheckButton.CheckButton(mainmap.Worldmode == Worldmodes.Globe);
            // The original map item is forced visible and onto layer 0 before it is selected. If
            // the saved centre lies outside its bounding box, the whole box is shown; otherwise
            // the saved altitude and centre are restored.
            var m = projectex.GetOriginalItem(mainmap);
            if (m != null)
            {
              m.Hidden = false;
              m.Mark.Layer = 0;
              mapControl._mapControlQvm3.AddSelection(new Selection(m));
              // Display what we had before
              if (m.BoundingBox.IsPointIn(mainmap.Coordinate, 0) == false)
                mapControl._mapControlQvm3.CurrentVisibleMapDetail = m.BoundingBox;
              else
              {
                mapControl._mapControlQvm3.AltWorld = (float)mainmap.Alt;
                mapControl._mapControlQvm3.Center = mainmap.Coordinate;
              }
            }
          }
          var cursor = projectex.GetCursor(w);
          if (cursor != null)
            mapControl._mapControlQvm3.CursorLocation = cursor.Cursor;
          mapControl._mapControlQvm3.AddSelection(projectex.GetMarks(w));
          // LoadError is checked inside the loop, so a non-empty error is shown once for each
          // window.
          if (!string.IsNullOrEmpty(projectex.LoadError))
            Helper.Message(projectex.LoadError + Wj.SJ0.Q903(902), MessageBoxType.Warning);
        }
        // The current project is set only after all windows have loaded without an exception.
        ProjectManagerControl.CurrentProject = projectex;
      }
      catch (Exception)
      {
      }
      finally
      {
        var pm = ProjectManagerControl.Instance;
        if (pm != null)
          pm.SetSuspended(false);
      }
    }

    public ProjectEx CreateProject()
    {
      // Items from all windows share one list and are told apart by MapwindowIndex.
      var PI_MainMap = new List<ProjectItem>();
      int mapwindowindex = 0;
      foreach (var mapControl in this)
      {
        // PI_MainMap[0] will be the map, if existing in vectormap etc.
        GetProjectItem(EnumsConsts.eDatatypes.Map, mapControl, PI_MainMap, mapwindowindex);
        GetProjectItem(EnumsConsts.eDatatypes.Database, mapControl, PI_MainMap, mapwindowindex);
        // Track and route should allways appear at every save + reload, even, if it is not in a database on load.
        GetProjectItem(EnumsConsts.eDatatypes.Route, mapControl, PI_MainMap, mapwindowindex);
        GetProjectItem(EnumsConsts.eDatatypes.Track, mapControl, PI_MainMap, mapwindowindex);
        GetProjectItem(EnumsConsts.eDatatypes.Marklayer, mapControl, PI_MainMap, mapwindowindex);
        GetCursorItem(mapControl, PI_MainMap, mapwindowindex);
        mapwindowindex++;
      }
      // Without a current project, a new project record is created. Otherwise the current
      // project's items are replaced in place and the same object is returned, so callers share
      // and change it.
      if (ProjectManagerControl.CurrentProject == null)
        return new ProjectEx(new Project() { Name = DbHelper.NewRecord(EnumsConsts.eDatatypes.Project) }, (ViewModel)null, PI_MainMap, QvxApp.DatabaseFactory);
      else
      {
        ((ProjectEx)ProjectManagerControl.CurrentProject).Items = PI_MainMap;
        return (ProjectEx)ProjectManagerControl.CurrentProject;
      }
    }

    private void GetCursorItem(MapControlWithToolbar mapControl, List<ProjectItem> PI_MainMap, int mapwindowindex)
    {
      // One cursor item per window, carrying only the window index and the cursor location.
      var CursorPI = new ProjectItem();
      CursorPI.MapwindowIndex = mapwindowindex;
      CursorPI.Cursor = mapControl._mapControlQvm3.CursorLocation;
      PI_MainMap.Add(CursorPI);
    }

    private void GetProjectItem(EnumsConsts.eDatatypes dt, MapControlWithToolbar mapControl, List<ProjectItem> PI_MainMap, int mapwindowindex)
    {
      try
      {
        ProjectItem projitem;
        // i counts the items actually added for this datatype and becomes Pos. The first map item
        // that reaches the check below stores the view centre, altitude and world mode, and
        // bypasses the cursor, active-route and internal exclusions.
        int i = 0;
        foreach (IMarkEx m in mapControl.GetLoadedMarks(dt))
        {
          // Marks with both Flags and Id zero, and marks without a viewmodel or with a temporary
          // one, are not saved.
          if (m.Mark.Flags == 0 && m.Mark.Id == 0)
            continue;
          if (m.Viewmodel == null || m.Viewmodel.IsTemp) continue;
          UID uid = UID.Create(m);
          projitem = new ProjectItem()
          {
            RelativeUid = uid.ToStringRelativePath(QvxApp.DatabaseFactory),
            Name = m.Mark.Name,
            MapwindowIndex = mapwindowindex,
            Visible = !m.Hidden,
            Pos = i,
          };
          if (dt == EnumsConsts.eDatatypes.Map && i == 0)
          {
            projitem.Coordinate = mapControl._mapControlQvm3.Center;
            projitem.Alt = mapControl._mapControlQvm3.AltWorld;
            projitem.Worldmode = mapControl._mapControlQvm3.Worldmode;
          }
          else if (
            (dt == EnumsConsts.eDatatypes.Track && StandardMaps.IsCursor(m.Mark)) // Don't add a track if it is the cursor track.
            || (dt == EnumsConsts.eDatatypes.Route && projitem.RelativeUid == QvxApp.Settings.Navi.ActiveRouteUid) // active route
            || StandardMaps.IsInternal(m.Mark))
            continue;

          // Duplicates by relative uid within the same window are dropped without advancing i, so
          // Pos stays dense: marks A, A, B give Pos 0 and 1.
          if (PI_MainMap.Find((p) => p.RelativeUid == projitem.RelativeUid && p.MapwindowIndex == projitem.MapwindowIndex) == null)
          {
            PI_MainMap.Add(projitem);
            i++;
          }
        }
      }
      catch
      {
        // Bei Fehler: Eintragung unterlassen
      }
    }

    /// <summary>
    /// Add mark to the recently shown items
    /// </summary>
    public void AddToRecent(IMarkEx markex)
    {
      // Marks with Id 0 are never remembered.
      if (markex.Mark.Id == 0)
        return;
      if (QvxApp.Settings.Maps.RecentShown == null)
        QvxApp.Settings.Maps.RecentShown = new List<Tuple<string, string, int>>();
      var entry = Tuple.Create(UID.Create(markex).ToString(), markex.Mark.Name, (int)markex.Datatype);
      // Entries are matched by name, not uid, so two marks with the same name share one entry. The
      // match is removed and the new entry appended, which keeps the list ordered oldest to
      // newest.
      var existing = QvxApp.Settings.Maps.RecentShown.FirstOrDefault(f => f.Item2 == markex.Mark.Name);
      if (existing != null)
        QvxApp.Settings.Maps.RecentShown.Remove(existing);
      QvxApp.Settings.Maps.RecentShown.Add(entry);
    }

    /// <summary>
    /// Show menu of recently shown items
    /// </summary>
    public void ShowRecent()
    {
      if (QvxApp.Settings.Maps.RecentShown == null)
        return;
      if (QvxApp.Settings.Maps.RecentShown.Count == 0)
        return;
      var items = new List<MenuItem>();
      foreach (var entry in QvxApp.Settings.Maps.RecentShown)
      {
        var item = new ButtonMenuItem();
        item.Text = entry.Item2;
        // The tuple is kept in Tag so the click handler can remove that exact entry when its mark
        // can no longer be created.
        item.Tag = entry;
        item.Image = GridImages.GetTypeFromDataType((EnumsConsts.eDatatypes)entry.Item3);
        item.Click += async delegate (object sender, EventArgs e)
        {
          var tuple = item.Tag as Tuple<string, string, int>;
          var uid = UID.Create(tuple.Item1, QvxApp.DatabaseFactory);
          // Map items are shown through ShowInMap, and other types are added to the active map.
          var markex = QvxApp.DatabaseFactory.CreateFromUid(uid, out string error);
          if (markex == null)
            QvxApp.Settings.Maps.RecentShown.Remove(tuple);
          else if (markex.Datatype == EnumsConsts.eDatatypes.Map)
            await ShowInMap.ShowSelectionInMapAsync(new Selection(markex));
          else
            Active.AddSelectionNow(new Selection(markex), Active.DropParameters());
        };
        items.Add(item);
      }
      // Reversed so the newest entry comes first. Only the 20 newest are offered, though the
      // stored list itself is not trimmed.
      items.Reverse();
      var menuitems = items.Take(20).ToList();
      var clearlistcommand = new ButtonMenuItem();
      clearlistcommand.Text = AppResources.TextClearHistory;
      clearlistcommand.Click += delegate (object sender, EventArgs e)
      {
        // The whole stored list is cleared, not only the entries shown in the menu.
        if (Helper.MessageBoxShowYesNo(clearlistcommand.Text, null, MessageBoxDefaultButton.Yes))
          QvxApp.Settings.Maps.RecentShown.Clear();
      };
      menuitems.Add(new SeparatorMenuItem());
      menuitems.Add(clearlistcommand);
      var cm = new ContextMenuEx();
      cm.Items.AddRange(menuitems);
      cm.ShowItems();
    }

    /// <summary>
    /// Refresh all maps, if required
    /// </summary>
    public void RefreshMapsIfRequired()
    {
      foreach (var mapControl in this)
        mapControl.UpdateFromSettings();
    }

    /// <summary>
    /// Notify the render loop of all maps
    /// </summary>
    public void NotifyRenderLoop(eRenderLoopFlags flags = eRenderLoopFlags.LayerDirty)
    {
      // Each map is reached through the result of its GetMapForm command. The default flag marks
      // the layers dirty.
      foreach (var mapControl in this)
        (mapControl._mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetMapForm) as IMapControlQvx1).RequestRenderLoop(flags);
    }

    public IMapControlQvx1 GetActiveMapControl()
    {
      // Returns null when no map is active.
      var active = ActiveInstance;
      return active?._mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetMapForm) as IMapControlQvx1;
    }

    /// <summary>
    /// Save settings
    /// </summary>
    public override void SaveSettings()
    {
      // An empty manager or a disabled RememberSession clears the stored session instead of saving
      // one.
      if (this.IsEmpty || !QvxApp.Settings.Maps.RememberSession)
      {
        QvxApp.Settings.Maps.LastSession = null;
        return;
      }
      var pe = CreateProject();
      // CreateProject may return the current project itself, so this default name is written onto
      // that shared object.
      if (string.IsNullOrEmpty(pe.Mark.Name))
        pe.Mark.Name = Wj.SJ0.Q903(142710);
      // The session keeps the project's relative uid together with its record and items, which
      // InitializeAtStart feeds back into a ProjectEx.
      QvxApp.Settings.Maps.LastSession = new BelviVo.Settings.MapSettings.Session() { Uid = UID.Create(pe).ToStringRelativePath(QvxApp.DatabaseFactory), Project = (Project)pe.Mark, ProjectItems = pe.Items };
    }

    /// <summary>
    /// Restores all open maps with project file
    /// </summary>
    public async Task InitializeAtStart()
    {
      var sh = QvxApp.Settings.Maps;
      // With sessions remembered but none stored, the default session is used, so a first start
      // still opens maps.
      if (sh.RememberSession && sh.LastSession == null)
        sh.LastSession = BelviVo.Settings.MapSettings.Session.DefaultSession;
      if (QvxApp.Settings.Maps.LastSession == null)
        return;
      // Maps are rebuilt from the stored record and items first. The current project set by that
      // load is then replaced by the one created from the stored uid, which is null when creation
      // fails.
      await CreateAndSetProject(new ProjectEx(QvxApp.Settings.Maps.LastSession.Project, (ViewModel)null, QvxApp.Settings.Maps.LastSession.ProjectItems, QvxApp.DatabaseFactory));
      var uid = UID.Create(QvxApp.Settings.Maps.LastSession.Uid, QvxApp.DatabaseFactory);
      ProjectManagerControl.CurrentProject = (ProjectEx)QvxApp.DatabaseFactory.CreateFromUid(uid, out string error);
    }
  }
}
