using System ;
using System.Collections.Generic ;
using System.Linq ;
using System.Threading.Tasks ;
using Eto.Forms ;
using Eto.Drawing ;
using LanraVia ;
using LanraVia.Db ;
using LanraVia.Export ;
using LanraVia.Localization ;
using BelviVo.UI ;
using BelviVo.UI.Xplorer.Dialogs ;
using QvxPhotos ;
using Wj ;

namespace BelviVo.Export
{
	public class Export
	{
		static	string		_exportFileName ;

		
		/// <summary>
		/// source must be a Selection and refreshAction an Action; any other type makes the casts
		/// throw InvalidCastException before any dialog opens.
		/// </summary>
		public static async Task Qql (object source, object refreshAction)
		{
			Selection		selection = (Selection)source ;
			Action			refresh_action = (Action)refreshAction ;

			switch (selection.Datatype)
			{
				case LanraVia.Db.EnumsConsts.eDatatypes.Waypoints:
				case LanraVia.Db.EnumsConsts.eDatatypes.Routes:
				case LanraVia.Db.EnumsConsts.eDatatypes.Tracks:
					TqF(selection, refresh_action) ;
					break ;
				case LanraVia.Db.EnumsConsts.eDatatypes.Areas:
					Helper.Todo(SJ0.Q903(189072)) ;
					break ;
				case LanraVia.Db.EnumsConsts.eDatatypes.Photos:
					ExportPhotos.ShowDialog(selection, refresh_action) ;
					break ;
				default:
					Helper.Todo(SJ0.Q903(171984) + selection.Datatype.ToString()) ;
					break ;
			}
		}
		
		
		/// <summary>
		/// mqK is async void, so this method has no await and returns once mqK reaches its first
		/// pending await.
		/// </summary>
		public static async Task TqQ (object source)
		{
			mqK(source) ;
		}
		
		
		/// <summary>
		/// Builds and shows the export dialog. refresh_action runs only after an export finishes
		/// with neither an exception nor a cancellation.
		/// </summary>
		async public static void TqF (object source, object refreshAction)
		{
			Selection				selection = (Selection)source ;
			Action					refresh_action = (Action)refreshAction ;
			ReportProgressControl	progress = new ReportProgressControl(false, false, false) ;
			int						labelWidth = 50 ;
			Panel					grpExportOptions = new Panel() ;
			IDbExportDestination	dest = null ;
			// The handlers below write Format, File and EachMarkSeparateFile straight into this
			// settings object instead of a copy.
			MarksExportParameter	parameter = QvxApp.Settings.MarksExportParameter ;
			SaveFilePickerControl	filePicker = new SaveFilePickerControl(FileDialogPurpose.ExportGpx, labelWidth) ;
			filePicker.GetFilename(parameter.File, selection.ToString()) ;

			LinkButton				btnOpenResult = new LinkButton { Text = AppResources.TextShowOnDisc } ;
			btnOpenResult.Click += (sender, args) =>
			{
				// parameter.File is read at click time, so after a separate-file export it names
				// the last file written.
				QvxApp.CommandManager.ShowOnDisc(parameter.File) ;
			} ;

			CheckBox				chkEachMarkSeparateFile = new CheckBox
			{
				Text = AppResources.ExportSeparateFiles,
				Checked = parameter.EachMarkSeparateFile,
				Enabled = ((List<IMarkEx>)selection).Count > 1
			} ;
			chkEachMarkSeparateFile.CheckedChanged += (sender, args) =>
			{
				parameter.EachMarkSeparateFile = chkEachMarkSeparateFile.Checked.Value ;
			} ;

			// The left padding of labelWidth + 6, which is 56, lines the checkbox up with the
			// controls to the right of the labels.
			Panel					pnlSeparateFile = new Panel { Padding = new Padding(labelWidth + 6, 0, 0, 0) } ;
			pnlSeparateFile.Content = chkEachMarkSeparateFile ;

			List<MarksExportFormat>		formats ;
			// The first feature check that matches decides the list. ExportOther gives nine
			// formats, ExportGpx four, Basic only Gpx, and with none of them the picker is empty.
			if (QvxApp.ActualVersion.y1hd(Qjd.ExportOther))
			{
				formats = new List<MarksExportFormat>
				{
					MarksExportFormat.Gpx,
					MarksExportFormat.Kml,
					MarksExportFormat.Kmz,
					MarksExportFormat.Csv,
					MarksExportFormat.Txt,
					MarksExportFormat.Html,
					MarksExportFormat.Print,
					MarksExportFormat.GeoJson,
					MarksExportFormat.Xlsx
				} ;
			}
			else if (QvxApp.ActualVersion.y1hd(Qjd.ExportGpx))
			{
				formats = new List<MarksExportFormat>
				{
					MarksExportFormat.Gpx,
					MarksExportFormat.Kml,
					MarksExportFormat.Kmz,
					MarksExportFormat.Csv
				} ;
			}
			else if (QvxApp.ActualVersion.y1hd(Qjd.Basic))
			{
				formats = new List<MarksExportFormat> { MarksExportFormat.Gpx } ;
			}
			else
			{
				formats = new List<MarksExportFormat>() ;
			}

			GroupBox				grpFile = null ;
			// Photo selections get no format picker, so dest is built once here with the Photos
			// format.
			if (selection.IsPhotos)
			{
				parameter.Format = MarksExportFormat.Photos ;
				dest = DbExportWorker.From(parameter, new ReportProgressDelegate(progress.ReportProgress), selection) ;
				grpExportOptions.Content = dest.CreateOptionsControl() ;
				filePicker.Purpose = dest.FileDialogPurpose ;
				btnOpenResult.Enabled = false ;

				grpFile = new GroupBox() ;
				grpFile.Text = AppResources.MenuFile ;
				grpFile.Content = StandardLayouts.GenericForm(new object[] { filePicker, pnlSeparateFile, btnOpenResult }) ;
			}
			else
			{
				OptionPicker<MarksExportFormat>		formatPicker = new OptionPicker<MarksExportFormat>(SJ0.Q903(12612), labelWidth, 0, 0) ;
				formatPicker.ValueLabels = formats.Select(v => v.ToString()).ToList() ;
				formatPicker.Values = formats ;
				// Each format change rebuilds dest and its options panel and disables the open
				// button, because any earlier result belongs to the old format.
				formatPicker.OnNewValue += format =>
				{
					parameter.Format = formatPicker.SelectedItem ;
					dest = DbExportWorker.From(parameter, new ReportProgressDelegate(progress.ReportProgress), selection) ;
					grpExportOptions.Content = dest.CreateOptionsControl() ;
					filePicker.Purpose = dest.FileDialogPurpose ;
					btnOpenResult.Enabled = false ;
				} ;
				// The handler is attached first so that, if setting SelectedItem raises
				// OnNewValue, dest and the options panel are built for the stored format.
				formatPicker.SelectedItem = parameter.Format ;

				grpFile = new GroupBox() ;
				grpFile.Text = AppResources.MenuFile ;
				grpFile.Content = StandardLayouts.GenericForm(new object[] { formatPicker, filePicker, pnlSeparateFile, btnOpenResult }) ;
			}

			IFu						btnExport = new IFu { Text = SJ0.Q903(188942) } ;
			btnExport.Click += async (sender, args) =>
			{
				bool		cancelled ;

				parameter.File = filePicker.Value ;
				progress.ReportProgress(SJ0.Q903(192744), eReportStatus.Info) ;
				btnExport.Enabled = false ;
				btnOpenResult.Enabled = false ;
				cancelled = false ;

				// The export runs on a thread-pool task. success is false only when an exception
				// is caught. A cancelled run still returns true, so cancelled is checked before
				// success.
				bool		success = await Task.Run(async () =>
				{
					try
					{
						if (parameter.EachMarkSeparateFile)
						{
							// Each mark goes to its own file in the chosen folder with the chosen
							// extension. For example, if the chosen file is C:\out\all.gpx and
							// ProperFilename returns Home for a mark, that mark goes to
							// C:\out\Home.gpx.
							string		directory = System.IO.Path.GetDirectoryName(parameter.File) ;
							string		extension = System.IO.Path.GetExtension(parameter.File) ;

							foreach (IMarkEx mark in (List<IMarkEx>)selection)
							{
								Selection		single = new Selection(mark) ;
								// parameter.File is changed for each mark, so the settings end up
								// holding the last per-mark path, not the chosen one.
								parameter.File = System.IO.Path.Combine(directory, HelperX.ProperFilename(single.ToString()) + extension) ;
								// If GetParameter returns false, the remaining items are skipped and the
								// run counts as cancelled. Files already written stay on disk.
								if (!filePicker.GetParameter(parameter))
								{
									cancelled = true ;
									break ;
								}
								await dest.Export(single, null) ;
							}
						}
						else if (filePicker.GetParameter(parameter))
						{
							await dest.Export(selection, null) ;
						}
						else
						{
							cancelled = true ;
						}
						return true ;
					}
					catch (Exception ex)
					{
						progress.ReportProgress(HelperX.CreateExeptionMessage(ex, false, null), eReportStatus.Error) ;
						return false ;
					}
				}) ;

				// After a failure the error has already been reported in the catch block, so only
				// the button is re-enabled, and the open button stays disabled.
				btnExport.Enabled = true ;
				if (cancelled)
				{
					progress.ReportProgress(AppResources.TextCancelled, eReportStatus.Okay) ;
				}
				else if (success)
				{
					progress.ReportProgress(AppResources.TextSuccess, eReportStatus.Okay) ;
					refresh_action() ;
					btnOpenResult.Enabled = true ;
				}
			} ;

			StackLayout				layoutExport = StandardLayouts.CenterVertical(new object[] { btnExport, progress, new Padding(6) }) ;
			TableLayout				layout = StandardLayouts.GenericForm(new object[] { grpFile, layoutExport, grpExportOptions, new Padding(6) }) ;

			string					title = SJ0.Q903(171944) ;
			string					text = SJ0.Q903(171984) + selection.ToString() + SJ0.Q903(188970) ;
			DialogEx				dialog = new DialogEx(title, text, layout, SJ0.Q903(189016), null, true, true, true) ;
			dialog.Size = new Size(550, 450) ;
			dialog.OnlyCloseButton() ;
			await dialog.ShowModalAsync() ;
		}
		
		
		/// <summary>
		/// Builds and shows the print dialog. Setting Format to Print changes the shared settings
		/// parameter before dest is created from it.
		/// </summary>
		async public static void mqK (object source)
		{
			Selection				selection = (Selection)source ;
			ReportProgressControl	progress = new ReportProgressControl(false, false, false) ;
			int						buttonWidth = 100 ;
			MarksExportParameter	parameter = QvxApp.Settings.MarksExportParameter ;
			parameter.Format = MarksExportFormat.Print ;
			IDbExportDestination	dest = DbExportWorker.From(parameter, new ReportProgressDelegate(progress.ReportProgress), selection) ;
			PrinterSettingsControl	printerSettings = new PrinterSettingsControl(true) ;

			IFu						btnExport = new IFu() ;
			btnExport.Text = AppResources.TextPrint ;
			btnExport.Width = buttonWidth ;
			btnExport.Click += async (sender, args) =>
			{
				progress.ReportProgress(SJ0.Q903(192772), eReportStatus.Info) ;
				btnExport.Enabled = false ;
				try
				{
					// Printer settings come from the static PrinterSettingsControl.Settings at
					// click time, not from the printerSettings instance.
					await dest.Export(selection, PrinterSettingsControl.Settings) ;
					progress.ReportProgress(AppResources.TextSuccess, eReportStatus.Okay) ;
				}
				catch (Exception ex)
				{
					progress.ReportProgress(HelperX.CreateExeptionMessage(ex, false, null), eReportStatus.Error) ;
				}
				// The button is re-enabled after success and after failure alike, and no refresh
				// action runs here.
				btnExport.Enabled = true ;
			} ;

			StackLayout				layoutPrint = StandardLayouts.CenterVertical(new object[] { btnExport, progress, new Padding(6, 0, 0, 0) }) ;
			StackLayout				layoutSettings = StandardLayouts.CenterVertical(new object[] { printerSettings, new Padding(6, 10, 0, 0) }) ;
			TableLayout				layout = StandardLayouts.GenericForm(new object[] { layoutPrint, layoutSettings, dest.CreateOptionsControl(), new Padding(6) }) ;

			string					title = SJ0.Q903(188384) + AppResources.TextPrint ;
			string					text = AppResources.TextPrintLists + SJ0.Q903(1692) + selection.ToString() ;
			DialogEx				dialog = new DialogEx(title, text, layout, SJ0.Q903(189016), null, true, true, true) ;
			dialog.Size = new Size(550, 450) ;
			dialog.OnlyCloseButton() ;
			await dialog.ShowModalAsync() ;
		}
	}
}
