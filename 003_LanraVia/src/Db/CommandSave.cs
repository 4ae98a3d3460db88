using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Localization;

namespace LanraVia.Db
{
    public static class CommandSave
    {
        /// <summary>
        /// Asks whether the changes are saved: yes, no, or cancel (go back).
        /// </summary>
        public static Task<QuestionResult> SaveQuestion()
        {
            var answer = MessageBox.Show(AppResources.AskSaveChanged, MessageBoxButtons.YesNoCancel, MessageBoxType.Question, MessageBoxDefaultButton.Yes);
            return Task.FromResult(answer == DialogResult.Yes ? QuestionResult.Yes : answer == DialogResult.No ? QuestionResult.No : QuestionResult.Cancel);
        }
    }
}
