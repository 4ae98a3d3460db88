/*
 * Imports a chosen set of files, one pass per file and per selected datatype, with progress shown
 * along the way. The import handler locks the button and toolbar, awaits the loop, hides the
 * dialog and writes a summary into the results box. The summary is built from the marks gathered
 * in newmarks. createdbindestfolder decides how each successful import becomes a mark, and it is
 * cleared after a run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using BelviVo.UI;
using BelviVo.UI.Xplorer.Dialogs;

namespace BelviVo.Import
{
    public partial class ImportDialogs
    {
        DialogEx dialog;

	public async Task ImportasyncImpl()
	{
		foreach (string file in files)
		{
			i++;

			// A false return ends the loop, so later files are not imported.
			if (!progress.ReportProgress($@"{i} / {files.Count()} {file}", eReportStatus.Running, 0)) break;

			foreach (eDatatypes datatype in datatypes)
			{
				if (await factory.Import(file, datatype, null, null, false))
				{
					// With no destination folder, marks are gathered in memory. Otherwise
					// CreateDatabase returns at most one mark, and a null result is skipped.
					if (createdbindestfolder == null)
					{
						var marks = factory.ImportedMarks;
						if (marks != null) newmarks.AddRange(marks);
					}
					else
					{
						IMarkEx m = factory.CreateDatabase(file, createdbindestfolder, null);
						if (m != null) newmarks.Add(m);
					}
				}
			}
		}
	}
		
		public async void chooseimportfolderRun(object s1,EventArgs b1)
		{
			string path = SelectFolderDialogEx.SelectFolder(FileDialogPurpose.ImportDbs, "Select source folder", null,
				dialog);
			if (path != null) {
				startfolder = path;
				lblFolder.Text = path;
			}
		}		


		public async void ImportrunAsync(object s, EventArgs e)
		{
			try
			{
				btnImport.Enabled = false;
				toolbar.Enabled = false;
				await ImportasyncImpl();
				HideDialog();
				var files = this.files;
				var result = "Import completed\n";
				// Errors are files that produced no mark. For example, 5 files and 3 marks give
				// "Files 3 With errors: 2".
				var errors = files.Count() - newmarks.Count;

				createdbindestfolder = null;

				List<string> _files = newmarks.Select(m => m.Mark.Source).ToList();

				if (_files.Count() > 0)
				{
					foreach (string f in _files)
					{
			
						// For "C:\data\a.db", i is 7 and the name is "a.db". A path with no
						// backslash gives -1, which keeps the whole string.
						int i = f.LastIndexOf("\\");
			
						string s1 = f.Substring(i + 1, f.Length - i - 1); 


						// Each database made is listed by its name.
						result += s1 + "\n";
					}
				}				
				result += $@"Files {files.Count()-errors}";
				if (errors > 0) result += $" With errors: {errors}";

				txtResults.Text = result;
			}
			finally
			{
			}
		}


	
		List<CheckBox> chkAll = new();
		CheckBox chkSelectAll;
		string startfolder = Consts.emptystring;
		private Label lblFolder;
		TextBoxReadonly txtResults;
		ReportProgressControl progress;
		List<string> _files;

		public void chkSelectAall(object s,EventArgs e)
		{
			foreach (var allcheckBox in chkAll) allcheckBox.Checked = chkSelectAll.Checked;
		}
	}
}
