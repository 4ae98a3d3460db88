/*
 * Builds the Eto commands that menus and toolbars bind to, and subscribes to a shell event, all in
 * the constructor, so every command field is set once an instance exists. Undo, redo and map
 * stepping forward to QvxApp managers. Import, export and backup pass the current Selection to
 * their tools. Each label is read from Loc.Txt when the command is built.
 */
using System;
using System.Threading.Tasks;
using Eto.Forms;
using Eto.Drawing;
using Eto;
using LanraVia.Db;

namespace BelviVo.UI
{
    public partial class CommandManager : Wj.LwV
    {
        public Command UndoCommand;
        public Command RedoCommand;
        public Command MovetoPreviousMapCommand;
        public Command MovetoNextMapCommand;
        public Command ImportCommand;
        public Command ExportCommand;
        public Command BackupCommand;

        public CommandManager()
        {
            // Each handler ignores its sender and event args and reaches its target through the
            // static QvxApp.
            UndoCommand = new Command((x, y) =>
            {
                QvxApp.UndoManager.UndoCommand.Execute();
            })
            {
                MenuText = LanraVia.localization.Loc.Txt(Strings.UNDO),
                ToolBarText = LanraVia.localization.Loc.Txt(Strings.UNDO)
            };
            UndoCommand.Shortcut = Keys.Control | Keys.Z;

            RedoCommand = new Command((x, y) =>
            {
                QvxApp.UndoManager.UndoCommand.Execute();
            })
            {
                MenuText = LanraVia.localization.Loc.Txt(Strings.REDO),
                ToolBarText = LanraVia.localization.Loc.Txt(Strings.REDO)
            };

            // Differs from UndoCommand's Ctrl+Z only by Shift.
            RedoCommand.Shortcut = Keys.Control | Keys.Shift | Keys.Z;

            // No Shortcut is assigned here to either map command.
            MovetoPreviousMapCommand = new Command((x, y) =>
            {
                QvxApp.MapsManager.MapsControl.SelectPreviousMap();
            })
            {
                MenuText = LanraVia.localization.Loc.Txt(Strings.PREVIOUS_MAP),
                ToolBarText = LanraVia.localization.Loc.Txt(Strings.PREVIOUS_MAP)
            };

            MovetoNextMapCommand = new Command((x, y) =>
            {
                QvxApp.MapsManager.MapsControl.SelectNextMap();
            })
            {
                MenuText = LanraVia.localization.Loc.Txt(Strings.NEXT_MAP),
                ToolBarText = LanraVia.localization.Loc.Txt(Strings.NEXT_MAP)
            };

            // The async lambda hands control back to Eto at its first await, so the UI stays
            // responsive while the import dialogs run. Selection is read when the command fires,
            // not when it is built.
            ImportCommand = new Command(async (x, y) =>
            {
                await BelviVo.Import.ImportDialogs.TSr(Selection);
            })
            {
                MenuText = LanraVia.localization.Loc.Txt(Strings.IMPORT),
                ToolBarText = LanraVia.localization.Loc.Txt(Strings.IMPORT),
                Image = Wj.KJk.LFF("BelviVo.icons.import32.png", true),
                ToolTip = LanraVia.localization.Loc.Txt(Strings.TOOLTIP_IMPORT)
            };

            ExportCommand = new Command(async (x, y) =>
            {
                await BelviVo.Export.Export.TqQ(Selection);
            })
            {
                MenuText = LanraVia.localization.Loc.Txt(Strings.EXPORT),
                ToolBarText = LanraVia.localization.Loc.Txt(Strings.EXPORT),
                Image = Wj.KJk.LFF("BelviVo.icons.export3.png", true),
                ToolTip = LanraVia.localization.Loc.Txt(Strings.TOOLTIP_EXPORT)
            };

            BackupCommand = new Command(async (x, y) =>
            {
                await BackupTools.BackupDbs(Selection);
            })
            {
                MenuText = LanraVia.localization.Loc.Txt(Strings.BACKUP),
                ToolBarText = LanraVia.localization.Loc.Txt(Strings.BACKUP),
                Image = Wj.KJk.LFF("BelviVo.icons.backup.png", true),
                ToolTip = LanraVia.localization.Loc.Txt(Strings.TOOLTIP_BACKUP)
            };

            // The handler awaits UpdateAfterDelete before refocusing, so focus returns to the
            // stored control only after BackupDbs has finished. If no control is stored, focus is
            // left unchanged.
            QvxApp.Shell.QJD += async (object sender, LanraVia.QvM.bKV e) =>
              {
                  await UpdateAfterDelete(Selection);
                  var activecontrol = _acticveControl;
                  if (activecontrol != null)
                  {
                      activecontrol.Focus();
                  }
              };
        }

        /// <summary>
        /// Calls BackupDbs with a second argument of false, while BackupCommand uses the
        /// one-argument call. Callers can await the returned task to know when it is done.
        /// </summary>
        public async Task UpdateAfterDelete(LanraVia.Db.Selection selection)
        {
            await BackupTools.BackupDbs(selection, false);
        }
    }
}
