/*
 * Shows a folder picker that opens at the folder stored for the given purpose. On OK it stores and
 * returns the chosen folder; on cancel it returns null.
 */
using BelviVo.Settings.Controls;
using Eto.Drawing;
using Eto.Forms;
using System.Drawing.Imaging;
using System.IO;
using SylaNor.Maps;


namespace BelviVo.UI.Xplorer.Dialogs
{
    public class SelectFolderDialogEx :SelectFolderDialog
    {
        public static string SelectFolder(FileDialogPurpose purpose, object title, object extraFilter, object hold)
        { 
            var choices = FileDialogChoices.TryLoadStoredFileDialogChoices(purpose, extraFilter);
            {
                while (true)
                {
                    var saveFile = new SelectFolderDialog() { Title = (string)title };
                    saveFile.Directory = choices.Filename;
                    if (saveFile.ShowDialog(null) != DialogResult.Ok)
                        return null;

                    // Saving before returning makes the next call with this purpose start in the
                    // same folder.
                    FileDialogChoices.SaveFileDialogChoices(purpose, saveFile.Directory, 0);

                    return saveFile.Directory;
                }
            }
        }
    }
}
