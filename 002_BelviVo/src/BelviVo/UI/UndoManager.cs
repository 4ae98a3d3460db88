/*
 * Keeps a bounded history of undo snapshots and exposes an Undo toolbar command that reverses the
 * most recent one. Callers call Add before they change, delete or save marks, and Add stores
 * copies of the affected marks along with how to reverse the change. The command takes the newest
 * snapshot and writes it back or restores it. It then asks the command manager to refresh views
 * and runs the caller's optional callback. Only after all of that succeeds does it drop the
 * snapshot and recompute whether the button is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using Wj;
using LanraVia.Db;
using BelviVo.UI.Maps;

namespace BelviVo.UI
{
    public partial class UndoManager
    {
        /// <summary>
        /// Reversal to perform when a snapshot is undone; Add picks one from the WhatsChanging
        /// value it receives.
        /// </summary>
        private enum UndoAction
        {
            Delete,
            RestoreInfo,
            RestoreGeometry,
            SaveAsNew,
            SaveAsNewAndShowInMap,
            UnmarkDelete
        }

        /// <summary>
        /// One undo entry: the marks to put back, the reversal to run on them, and an optional
        /// callback invoked with the same selection once the reversal has finished.
        /// </summary>
        private class PreviousState
        {
            private Selection _sel = new Selection();
            private UndoAction _undoAction;
            private WhatsChanging _whatsChanging;
            private Action<Selection> _afterUndoAction;

            public Selection Selection { get { return _sel; } set { _sel = value; } }
            public UndoAction UndoAction { get { return _undoAction; } set { _undoAction = value; } }
            public WhatsChanging WhatsChanging { get { return _whatsChanging; } set { _whatsChanging = value; } }
            public Action<Selection> AfterUndoAction { get { return _afterUndoAction; } set { _afterUndoAction = value; } }
            /// <summary>
            /// Readable label built from the change kind and the selection's own text.
            /// </summary>
            public string Name { get { return _whatsChanging.ToString() + " for " + Selection.ToString(); } }
            public PreviousState(UndoAction action, WhatsChanging whatschanging, Action<Selection> afterundoaction)
            {
                UndoAction = action;
                WhatsChanging = whatschanging;
                AfterUndoAction = afterundoaction;
            }
        }
        /// <summary>
        /// Snapshots in the order they were added, so index 0 is the oldest and the last element is
        /// the next one to undo.
        /// </summary>
        private List<PreviousState> _prev;
        private int _maxItems;
        public StatusButtonEx UndoCommand;
        public bool CanUndo { get { return _prev.Count > 0; } }

        /// <summary>
        /// With the default argument, at most 5 snapshots are kept; the value 25 is overwritten by
        /// the parameter on the next line.
        /// </summary>
        public UndoManager(int a=5)
        {
            _maxItems = 25;
            _maxItems = a;
            _prev = new List<PreviousState>();
            DefineCommands();
        }

        public void Add(IMarkEx o, WhatsChanging whatsChanging, Action<Selection> afterundoaction = null)
        {
            Add(new Selection(o), whatsChanging, afterundoaction);
        }
        public void Add(Selection sel, WhatsChanging whatsChanging, Action<Selection> afterundoaction = null)
        {
            // Selections of databases, folders, connections or unsaved new marks get no snapshot
            // and are not flagged with HasUndoPoint.
            if (sel.IsDbs || sel.IsFolders || sel.IsConnection || sel.IsNewMark)
                return;
            sel.HasUndoPoint = true;
            PreviousState sta;
            switch (whatsChanging)
            {
                // Clones are read back from the database, so undo restores the stored attribute
                // values rather than any in-memory edits.
                case WhatsChanging.Info:
                    sta = new PreviousState(UndoAction.RestoreInfo, whatsChanging, afterundoaction);
                    foreach (IMarkEx o in sel)
                        sta.Selection.Add(o.FullCloneFromDb());
                    _prev.Add(sta);
                    break;
                case WhatsChanging.Deleted:
                    sta = new PreviousState(UndoAction.UnmarkDelete, whatsChanging, afterundoaction);
                    // The selection object itself is kept, not a copy, because undo acts on those
                    // same items by restoring them from the trash bin.
                    sta.Selection = sel;
                    _prev.Add(sta);
                    break;
                case WhatsChanging.SaveAsNew:
                case WhatsChanging.SaveAsNewAndShowInMap:
                    // Both save-as-new kinds share this branch; the ternary carries the
                    // show-in-map variant through so the undo handler knows whether to add the
                    // result to the active map.
                    sta = new PreviousState(whatsChanging == WhatsChanging.SaveAsNew ? UndoAction.SaveAsNew : UndoAction.SaveAsNewAndShowInMap, whatsChanging, afterundoaction);
                    foreach (IMarkEx o in sel)
                        sta.Selection.Add(o.FullClone());
                    _prev.Add(sta);
                    break;
                case WhatsChanging.UnmarkDelete:
                    sta = new PreviousState(UndoAction.UnmarkDelete, whatsChanging, afterundoaction);
                    foreach (IMarkEx o in sel)
                        sta.Selection.Add(o.FullClone());
                    _prev.Add(sta);
                    break;
                // Geometry snapshots use the clone variant that includes points, because restoring
                // geometry needs the coordinates.
                case WhatsChanging.Geometry:
                    sta = new PreviousState(UndoAction.RestoreGeometry, whatsChanging, afterundoaction);
                    foreach (IMarkEx o in sel)
                        sta.Selection.Add(o.FullCloneWithPoints());
                    _prev.Add(sta);
                    break;
                // Other change kinds leave the history unchanged, although HasUndoPoint has
                // already been set above.
                default:
                    break;
            }
            // Drops the oldest entries first; with a limit of 5 and a sixth Add, the entry at
            // index 0 is removed, leaving 5.
            while (_prev.Count > _maxItems)
                _prev.RemoveAt(0);
            // Updates the button through the UI dispatcher, since Add may be called off the UI
            // thread.
            Application.Instance.Invoke(() => { return (UndoCommand.Enabled = CanUndo); });
        }

        private void DefineCommands()
        {
            UndoCommand = new StatusButtonEx(
                  async (s, e) =>
                  {
                      try
                      {
                          // Undoes the newest snapshot.
                          PreviousState last = _prev.LastOrDefault();
                          // Disabled before the awaits so the command cannot start a second undo
                          // while this one is still running.
                          UndoCommand.Enabled = false;
                          Selection sel = last.Selection;

                          Task saveTask;
                          Task task2;
                          switch (last.UndoAction)
                          {
                              case UndoAction.Delete:
                                  sel.Delete();
                                  await QvxApp.CommandManager.UpdateAfterDelete(sel);
                                  break;
                              case UndoAction.RestoreInfo:
                                  saveTask = sel.Save(false);
                                  await saveTask;
                                  saveTask = QvxApp.CommandManager.UpdateAfterChange(sel, null, WhatsChanging.Info);
                                  await saveTask;
                                  break;
                              case UndoAction.RestoreGeometry:
                                  // A mark flagged IsBasicDatabaseMarkNew is only refreshed in the
                                  // views; the snapshot is not saved back.
                                  if (sel.IsBasicDatabaseMarkNew)
                                  {
                                      saveTask = QvxApp.CommandManager.UpdateAfterChange(sel, null, WhatsChanging.Geometry);
                                      await saveTask;
                                  }
                                  else
                                  {
                                      saveTask = sel.Save(true);
                                      await saveTask;
                                      saveTask = QvxApp.CommandManager.UpdateAfterChange(sel, null, WhatsChanging.Geometry);
                                      await saveTask;
                                      break;
                                  }
                                  break;
                              case UndoAction.UnmarkDelete:
                                  // The trashed marks are brought back and then announced to the
                                  // command manager as new so the views show them again.
                                  sel.Restore();
                                  task2 = QvxApp.CommandManager.UpdateAfterNew(sel, false);
                                  await task2;
                                  break;
                              case UndoAction.SaveAsNew:
                              case UndoAction.SaveAsNewAndShowInMap:
                                  sel.ForEach(m =>
                              {
                                  // Each clone's Id is set to 0 before saving, so the saved marks
                                  // do not carry the Id they had when the snapshot was taken.
                                  m.Mark.Id = 0;
                              });
                                  saveTask = sel.Save(true);
                                  await saveTask;
                                  saveTask = QvxApp.CommandManager.UpdateAfterNew(sel, false);
                                  await saveTask;
                                  if (last.UndoAction == UndoAction.SaveAsNewAndShowInMap)
                                  {
                                      // Only the show-in-map variant adds the saved marks to the
                                      // currently active map.
                                      MapControlWithToolbar mwt = QvxApp.MapsManager.Active;
                                      mwt.AddSelectionNow(sel, BelviVo.Settings.MapSettings.ShowInMapParameters.JustAddToMapCurrent);
                                  }
                                  break;
                          }

                          Action<Selection> a = last.AfterUndoAction;
                          if (a != null)
                              a?.Invoke(sel);
                          // The entry is removed only after the reversal and callback succeed; if
                          // anything throws, the catch below leaves it in the list and re-enables
                          // the button according to CanUndo.
                          _prev.Remove(last);
                          UndoCommand.Enabled = CanUndo;
                      }
                      catch (Exception ex) { UndoCommand.Enabled = CanUndo; Helper.Message(ex.Message, MessageBoxType.Error); }
                  }
              )
            {
                // Starts disabled; Add enables it once the first snapshot exists.
                Text = Strings.UNDO,
                Shortcut = CommandManager.ControlKey | Keys.Z,
                Image = Icons.IconFactory.GetToolbarDynamicIcon("Undo.png", 0, 2),
                ToolbarGroup = "Edits",
                Enabled = false,
                Allowed = Wj.Qjd.WriteableDbs
            };
        }
    }
}
