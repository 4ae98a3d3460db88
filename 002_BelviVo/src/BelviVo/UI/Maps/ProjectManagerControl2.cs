/*
 * Builds the panel's toolbar and the project menu behind its first button. The toolbar holds the
 * menu button, a highlight toggle, the "draw only selected" toggle read by IsSelectedInPm, and the
 * project label. The highlight toggle writes PMHighlightSelectedInMap and runs selection
 * highlighting again, so switching it off clears the current highlight at once.
 */
using Eto.Forms;
using LanraVia.Localization;
using BelviVo.UI.Controls;
using Control = Eto.Forms.Control;

namespace BelviVo.UI.Maps
{
    public partial class ProjectManagerControl
    {
        Control CreateToolbar()
        {
            Button pmbutton = ToolbarExExtensions.CreateButton(Wj.SJ0.Q903(141822), Wj.SJ0.Q903(141830), Wj.SJ0.Q903(130692), Wj.SJ0.Q903(141870));
            pmbutton.Click += delegate { ShowProjectMenu(pmbutton); };

            // No callback; its state is read on demand by IsSelectedInPm.
            _editSelectedInPmOnly = new CheckButtonEx(null, AppResources.PmDrawOnlySelected, Keys.None, Wj.SJ0.Q903(141880), Wj.SJ0.Q903(20640), Wj.Qjd.None);
            var highlight = new CheckButtonEx(OnHighlightChecked, AppResources.PmTextHighlightSelectedInMap, Keys.None, Wj.SJ0.Q903(141926), Wj.SJ0.Q903(20640), Wj.Qjd.None);
            // The toggle starts from the saved setting.
            highlight.CheckButton(QvxApp.Settings.Maps.PMHighlightSelectedInMap);
            // Stays empty until UpdateProjectLabel runs with a current project.
            _projectLabel = new Label() { Text = "", VerticalAlignment = VerticalAlignment.Top };
            return new GroupedButtonToolbar(0.85f, pmbutton, highlight.Button, _editSelectedInPmOnly.Button, _projectLabel);
        }

        #region header

        /// <summary>
        /// The menu is built fresh on each click, so the Enabled and Checked states reflect the
        /// current project and settings.
        /// </summary>
        void ShowProjectMenu(Button pmbutton)
        {
            var pm = new ContextMenuEx();
            // "Show in database" is disabled when there is no current project.
            pm.Items.Add(new PopupMenuCommandEx(async (s, e) => await QvxApp.XplorerManager.SelectMark(CurrentProject)) { Text = AppResources.TextShowInDb, AllowedInitially = Wj.Qjd.Projects, Enabled = CurrentProject != null }, 0);

            pm.Items.Add(new PopupMenuCommandEx((s, e) => SaveProject()) { Text = AppResources.AppBarSaveText, AllowedInitially = Wj.Qjd.Projects }, 0);
            pm.Items.Add(new PopupMenuCommandEx((s, e) => NewProject()) { Text = AppResources.TextNewProject + Wj.SJ0.Q903(346), AllowedInitially = Wj.Qjd.Projects }, 0);

            pm.Items.Add(new SeparatorMenuItem());
            var g9 = new CheckMenuItem() { Text = AppResources.PmTextGroupByDatatype }; g9.Checked = QvxApp.Settings.Maps.PMTreemodeDatatype;
            // The two grouping items act as a pair: clicking the mode already active does nothing,
            // and clicking the other one switches the setting and rebuilds the tree.
            g9.Click += delegate
            {
                if (QvxApp.Settings.Maps.PMTreemodeDatatype) return;
                QvxApp.Settings.Maps.PMTreemodeDatatype = true;
                RequestRebuildTree();
            };
            pm.Items.Add(g9);
            var g2 = new CheckMenuItem() { Text = AppResources.PmTextGroupByDatasource, Checked = !QvxApp.Settings.Maps.PMTreemodeDatatype };
            g2.Click += delegate
            {
                if (!QvxApp.Settings.Maps.PMTreemodeDatatype) return;
                QvxApp.Settings.Maps.PMTreemodeDatatype = false;
                RequestRebuildTree();
            };
            pm.Items.Add(g2);
            var doit = new ButtonMenuItem() { Text = AppResources.TextCollapseAll }; doit.Click += delegate { _tree.CollapseTree(); };
            pm.Items.Add(new SeparatorMenuItem());
            pm.Items.Add(doit);
            pm.Items.Add(new SeparatorMenuItem());
            var close = new ButtonMenuItem() { Text = AppResources.CloseButton };
            // Closing hides the panel through A8n, which also unchecks the main toolbar button.
            close.Click += delegate { A8n(false); };
            pm.Items.Add(close);

            pm.ShowItems(pmbutton);
        }

        /// <summary>
        /// Saves the choice, then runs highlighting again for the current tree selection so that
        /// turning it off removes the highlight at once.
        /// </summary>
        void OnHighlightChecked(bool isChecked)
        {
            QvxApp.Settings.Maps.PMHighlightSelectedInMap = isChecked;
            OnSelectionChanged(_tree.Selection);
        }

        #endregion
    }
}
