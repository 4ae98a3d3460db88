/*
 * Manages the set of toolbar-equipped explorer controls on top of the AllControls collection. New
 * controls are numbered by position and placed last in the container. Mark requests go to the
 * active control, creating one first if the collection is empty, and then reveal the explorer. On
 * save, the active tree selection's relative path is stored only for folder, database or viewmodel
 * selections that are not cloud, FTP or file items.
 */
using System;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    public class XplorerManager : AllControls<XplorerControlWithToolbar>
    {
        readonly InfoDialogManager infoDialogs;
        public InfoDialogManager InfoDialogs => infoDialogs;

        public XplorerManager()
        {
            infoDialogs = new InfoDialogManager();

            // Column choices are loaded once, when the manager is built, before any control is
            // created.
            ListColumns.Load(((Settings.XPlorerSettings)QvxApp.Settings.XPlorer).ListDatatypeColumns);
        }

        async public override Task<XplorerControlWithToolbar> CreateNew(UID content)
        {
            var xpc = await base.CreateNew(content);
            // The title counts from one: a control at index 0 becomes "Xplorer 1".
            xpc.Title = "Xplorer " + (IndexOf(xpc) + 1);
            ((MultiControlPanel)ControlContainer).AddControl(xpc, int.MaxValue); // ensures the Xplorer window shows up where it should, namely as the last one
            return xpc;
        }

        /// <summary>
        /// No per-control settings are restored.
        /// </summary>
        public override void LoadSettings(int i, XplorerControlWithToolbar xpc) { }

        public override void SaveSettings()
        {
            if (IsEmpty)
                return;
            // Only the active control's selection is persisted.
            var selected = ((TreeControl)Active.TreeControl)._selection;
            if (selected.IsCloudOrFtpOrFile)
                return;
            if (!(selected.IsFolders || selected.IsDbs || selected.HasProperViewmodel))
                return;

            ((Settings.XPlorerSettings)QvxApp.Settings.XPlorer).TreeCurrentUid = ((UID)selected.UidFirstItem).ToStringRelativePath(QvxApp.DatabaseFactory);
        }

        public async Task SelectMark(IMarkEx markex)
        {
            // Runs on the UI thread, creating a control when none exists so there is an Active one
            // to forward to.
            await Application.Instance.Invoke<Task>(async () =>
            {
                if (IsEmpty)
                    await CreateNew(null);
                await Active.SelectMark(markex);
                ((BelviVo.UI.MainWindow)QvxApp.MainWindow).ShowXplorerIfHidden();
            });
        }

        public async Task ShowMark(IMarkEx markex)
        {
            // When empty, the new control opens directly at the mark's UID instead of calling
            // ShowMark.
            if (IsEmpty)
                await CreateNew(UID.Create(markex));
            else
                await Active.ShowMark(markex);

            ((BelviVo.UI.MainWindow)QvxApp.MainWindow).ShowXplorerIfHidden();
        }

        /// <summary>
        /// Tells every explorer of a change made in one of them.
        /// </summary>
        public async Task UpdateAllPanelsAfterChange(Selection selection, Control control, WhatsChanging whatschanging)
        {
            // Controls are updated one after another, each awaited before the next.
            foreach (var xpc in this)
                await xpc.UpdateAfterChange(selection, control, whatschanging);
        }

        public void yjD()
        {
            foreach (var xpc in this)
                xpc.ApplyToolbarDefaults();
        }

    }
}
