/*
 * Provides an Eto panel with a labelled filename text box and a "..." button for picking an export
 * save path. Every read and write of Value passes through
 * SaveFileDialogEx.GetFilenameByFilterAndPathOrDefault with the current purpose, so the purpose
 * must be set before Value is used. Callers check the target with GetFilename before exporting,
 * which may show a dialog.
 */
using System;
using Eto.Forms;
using LanraVia;
using LanraVia.Export;
using Eto.Drawing;
using LanraVia.Localization;
using System.IO;
using BelviVo.UI.Xplorer.Dialogs;

namespace BelviVo.UI
{
    public class SaveFilePickerControl : Panel
    {
        LabelTextbox _filename;
        BelviVo.UI.Xplorer.Dialogs.FileDialogPurpose _purpose;

        /// <summary>
        /// Assigning Value to itself re-normalizes the current text under the new purpose.
        /// </summary>
        public BelviVo.UI.Xplorer.Dialogs.FileDialogPurpose Purpose { get => _purpose; set { _purpose = value; Value = Value;  } }
        public string Value { get => SaveFileDialogEx.GetFilenameByFilterAndPathOrDefault(_filename.Text, _purpose); set => _filename.Text = SaveFileDialogEx.GetFilenameByFilterAndPathOrDefault(value, _purpose); }

        public SaveFilePickerControl(BelviVo.UI.Xplorer.Dialogs.FileDialogPurpose kind, int width = 0)
        {
            _filename = new LabelTextbox(AppResources.MenuFile, "", width);
            // Purpose must be set before Value, because the Value setter normalizes using
            // _purpose.
            Purpose = kind;
            var choice = BelviVo.UI.Xplorer.Dialogs.FileDialogChoices.TryLoadFileDialogChoices(kind, "");
            Value = choice.Filename;
            var button = new Button { Text = "..." };
            button.Width = 30;
            button.Click += Button_Click;
            Content = StandardLayouts.CenterVertical(new StackLayoutItem(_filename,true), button);
        }

        public bool GetParameter(MarksExportParameter exp)
        {
            var s = exp.File;

            if (GetFilename(s, out s))
            {
                exp.File = s;
                return true;
            }
            return false;
        }

        /// <summary>
        /// If no file exists, returns true with the name unchanged. Otherwise it shows a save
        /// dialog and returns false when that dialog yields an empty name.
        /// </summary>
        public bool GetFilename(string filename, out string res)
        {
            if (!File.Exists(filename))
            {
                res = filename;
                return true;
            }

            string chosen = "";
            // Invoke runs the dialog on the UI thread and waits for it, so chosen is filled before
            // it is read below.
            Application.Instance.Invoke(() =>
            {
                chosen = SaveFileDialogEx.SaveFileExportDialog(_purpose, AppResources.MessageFileExists, filename, this);
                if (!string.IsNullOrEmpty(chosen))
                {
                    Value = chosen;
                }
            });
            res = chosen;
            return !string.IsNullOrEmpty(chosen);
        }

        public void GetFilename(string path, string name)
        {
            string folder = AlnoRo.ExportRoot;
            // An empty path falls back to AlnoRo.ExportRoot; otherwise only the directory of path
            // is kept.
            if(!string.IsNullOrEmpty(path))
                folder = System.IO.Path.GetDirectoryName(path);

            Value = System.IO.Path.Combine(folder, HelperX.ProperFilename(name));
        }

        void Button_Click(object sender, EventArgs e)
        {
            string s = SaveFileDialogEx.SaveFileExportDialog(Purpose, "" + Purpose.ToString(), Value, this);
            if (!string.IsNullOrEmpty(s))
            {
                Value = s;
            }
        }
    }
}
