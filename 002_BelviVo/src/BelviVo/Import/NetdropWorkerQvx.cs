/*
 * Connects the drop-in network import feature to the app. It supplies the settings panel, the
 * destination text and the import step for received packages. Received selections are either saved
 * as a database mark or imported file by file through the package importer. A version check on the
 * allowed value sets `_ok`, which gates the settings controls and can switch listening off.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia.NetDrop;
using BelviVo.Database;
using BelviVo.Packages;
using BelviVo.Settings.Controls;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using System;
using System.IO;
using System.Threading.Tasks;

namespace BelviVo.Import
{
    public class NetDropWorkerQvx : IWorkerPlatform, Wj.tjC
    {
        DropSettings _settings;
        bool _ok;

        /// <summary>
        /// Holds the value passed to `version.y1hd` in `SetAllowed`.
        /// </summary>
        Wj.Qjd _allowed;

        public NetDropWorkerQvx(DropSettings set)
        {
            // Must come before `AllowedInitially`, because its setter runs `SetAllowed`, which may
            // write `SettingsInstance.Listening`.
            SettingsInstance = set;
            AllowedInitially = Wj.Qjd.NetDrop;
        }

        public DropSettings SettingsInstance
        {
            get => _settings;
            set => _settings = value;
        }

        public object CreateSendParameterControl(string text)
        {
            var pnl = new Panel { Content = new Label { Text = text }, Padding = new Padding(6) };

            return pnl;
        }

        public string GetDestinationInfo(EnumsConsts.eDatatypes dt)
        {
            // Database drops use a fixed third format argument; every other type names the
            // database of its default table.
            if (dt == EnumsConsts.eDatatypes.Database)
            {
                return string.Format(AppResources.DragAndDropToApp, PlatformDependant.AppNameShort, DbHelper.DatatypesToString(dt), Wj.SJ0.Q903(135860));
            }

            var dbname = DbHelper.GetDatabaseName(LanraVia.Db.DefaultTables.GetDefaultTableForMenu(dt).Item2, false);

            return string.Format(AppResources.DragAndDropToApp, PlatformDependant.AppNameShort, DbHelper.DatatypesToString(dt), dbname);
        }

        public async Task<string> DoImport(DropPackage package)
        {
            var ret = "";

            var sel = package.Selection;

            // A basic database mark is saved directly and then selected in the explorer, so
            // nothing is unpacked.
            if (sel.IsBasicDatabaseMark)
            {
                DefaultTables.AssignDefaultViewmodelAndCat(sel);
                sel.Save(true);

                string dbname = DbHelper.GetDatabaseName(sel.MarkExFirstItem, true);
                ret = string.Format(AppResources.ImportSuccessful + Wj.SJ0.Q903(181236), sel.ToString(), dbname);

                await QvxApp.CommandManager.UpdateAfterNew(sel, false);
                await QvxApp.XplorerManager.SelectMark(sel.MarkExFirstItem);
            }
            else
            {

                var ibs = new PackageImporter();
                var ret2 = new ReportProgressNoControl();

                bool result = false;

                // Only `FileEx` items are imported; other items are skipped, and an empty
                // selection leaves `result` false.
                foreach (var m in sel)
                {
                    if (m is FileEx fe)
                    {
                        // Each file is written to the temp directory, imported from that path,
                        // then deleted.
                        var name = fe.WriteBytesToFile(QvxApp.TempDir);
                        // The results are OR-ed, so connections are reinitialised if any single
                        // import returned true.
                        result |= await ibs.ImportAsync(name, ret2.ReportProgress, null, null, true);
                        System.IO.File.Delete(name);
                    }
                }

                if (result)
                {
                    await QvxApp.ConnectionManager.InitConnections();
                }

                // The message comes from the progress reporter's summary rather than from
                // `result`.
                ret = ret2.Summary;
            }

            return ret;
        }




        public object SettingsControl()
        {
            QvxApp.NetDropManager.CheckStillSameIP();

            var lblStatus = new Label();

            // Label updates go through `Application.Instance.Invoke` so they run on the UI thread.
            // While `_ok` is false, the not-available text replaces any status.
            var statusaction = new Action<string>(status => {
                Application.Instance.Invoke(() =>
                {
                    lblStatus.Text = !this._ok ? AppResources.NetDropNotAvailable : status;
                });
            });

            QvxApp.NetDropManager.OnWorkerStatusChanged += new StatusChangedDelegate(s =>
            {
                statusaction.Invoke(s);
            });

            // Shows the current status at once instead of waiting for the first change event.
            statusaction.Invoke(QvxApp.NetDropManager.WorkerStatus);

            var switcher = new BoolSettingControl((string)AppResources.ActivateAppTitle, SettingsInstance, Wj.SJ0.Q903(135888), 0);

            switcher.Enabled = this._ok;

            string title = Wj.SJ0.Q903(135910);

            // `TogglePrefix` is called with `!_ok`, so the title changes when the feature is not
            // permitted.
            var gb = new GroupBox { Text = LanraVia.Extensions.TogglePrefix(title, Wj.SJ0.Q903(6594), !this._ok), Content = StandardLayouts.VerticalMargin(new object[] { switcher, lblStatus }) };

            return gb;
        }

        public Wj.Qjd Allowed
        {
            get => _allowed;
            set => _allowed = value;
        }

        public Wj.Qjd AllowedInitially
        {
            set 
            {
                Allowed = value;
                SetAllowed(QvxApp.ActualVersion);
            }
        }

        public void SetAllowed(Wj.SjY version)
        {
            // A failed check forces listening off; a passing check leaves `Listening` unchanged
            // rather than turning it back on.
            _ok = version.y1hd(Allowed);

            if (!_ok)
            {
                SettingsInstance.Listening = false;
            }


        }


    }
}
