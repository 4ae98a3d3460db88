/*
 * Starts a new project, or saves the current map layout as a project.
 */
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Localization;
using System.Threading.Tasks;

namespace BelviVo.UI.Maps
{
    public partial class ProjectManagerControl
    {
        #region project

        void NewProject()
        {
            // Declining leaves the maps untouched; an extra warning is appended when there are
            // unsaved changes.
            if (!Helper.MessageBoxShowYesNo(AppResources.AskNewProject + (Dirty ? Wj.SJ0.Q903(141974) : ""), null, MessageBoxDefaultButton.OK)) return;
            QvxApp.MapsManager.ResetMaps();
            CurrentProject = null;
        }

        async Task SaveProject()
        {
            var project = (ProjectEx)_mapsManager.CreateProject();
            // If the layout matches the current project, that project is saved in place; otherwise
            // a new project is saved through a detail dialog.
            if (project.IsSame(CurrentProject))
            {
                CurrentProject.Save(true);
                Dirty = false;
                await QvxApp.CommandManager.UpdateAfterChange(new Selection(CurrentProject), this, WhatsChanging.ProjectSelectionChanged);
            }
            else
            {
                DefaultTables.AssignDefaultViewmodelAndCat(project);
                // After the save, the callback makes the saved project current.
                QvxApp.XplorerManager.InfoDialogs.CreateDetail(project, s => CurrentProject = s.MarkExFirstItem as ProjectEx, null, null, null, null).Save(true, false);
            }
        }

        #endregion
    }
}
