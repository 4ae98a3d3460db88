/*
 * Refreshes the project label on the UI thread: the project name plus a suffix when dirty, or
 * empty when there is no project.
 */
using Eto.Forms;

namespace BelviVo.UI.Maps
{
    public partial class ProjectManagerControl
    {
        void UpdateProjectLabel()
        {
            Application.Instance.Invoke(SetProjectLabelText);
        }

        void SetProjectLabelText()
        {
            Instance._projectLabel.Text = CurrentProject == null ? "" : CurrentProject.Mark.Name + (Dirty ? Wj.SJ0.Q903(6594) : "");
        }
    }

}
