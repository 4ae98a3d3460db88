/*
 * Exports the map as a single raster image file. ParameterControl builds the file picker and the
 * "show on disc" link. P1d0 checks that an image of the page size can be allocated. PrepareExport
 * runs a preparation pass, and c1dn stores the chosen path in DestParams. Export then renders
 * tiles on a background task, pastes them into one bitmap and saves it. c1dn and Export both read
 * _filePicker, so ParameterControl must have been read first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Eto.Forms;
using Eto.Drawing;

using LanraVia.Localization;
using LanraVia;
using LanraVia.Geo;

using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Xplorer.Dialogs;

using Wj;

namespace SylaNor.Maps.Export
{
	internal class ImageDest : IDestination
	{
		public ImageDest (MapExportParameter parameter)
		{
			_parameter = parameter;	
		}

		MapExportParameter _parameter;

		public Action ParameterChangedAction { get; set; }

		Control _control;

		SaveFilePickerControl _filePicker;
		LinkButton btnOpenResult;

		Control IDestination.ParameterControl
		{
			get
			{
				// The numeric value of the export format is reused directly as the dialog purpose.
				_filePicker = new SaveFilePickerControl((FileDialogPurpose)_parameter.Format, 45);
				btnOpenResult = new LinkButton { Text = AppResources.TextShowOnDisc, Enabled = false };
				// The picker value is read when the link is clicked, so it opens whatever path the
				// picker holds then.
				void ft() => QvxApp.CommandManager.ShowOnDisc(
					_filePicker.Value				
					);

				btnOpenResult.Click += (s, e) => ft();
				

				_control = BelviVo.UI.StandardLayouts.GenericForm(
					_filePicker,
					btnOpenResult,
					new Padding(0, 6, 0, 0)
					);


				return _control;

			}
		}

		bool IDestination.P1d0(out string error)
		{
			error = string.Empty;

			try
			{
				// Only the first page is checked; if allocating its full pixel size throws, the
				// failure becomes the error message.
				var page = _parameter.Prepare.Pages[0];

				new Wj.jFG((int)page.out_pixel_w, (int)page.out_pixel_h);

				return true;
			}
			catch (Exception exc)
			{
				error = HelperX.CreateExeptionMessage(exc, false, null);
				return false;
			}
		}

		async Task IDestination.PrepareExport(MapExportParameter parameter, IMapControlQvx1 mapcontrol)
		{
			_parameter = parameter;

			var pp = _parameter.Prepare;

			// The result is one pixel image, so the area is capped at LocationArea.MaxPixel and no
			// millimetre page size is set.
			pp.MaxAreaPixelPage = LocationArea.MaxPixel;

			pp.SizeOnePageMM = null;

			await mapcontrol.ExportMapAsync(parameter, true);

			return;
						
		}

		bool IDestination.c1dn(IMapControlQvx1 mapcontrol, out string error)
		{
			if (string.IsNullOrEmpty(_filePicker.Value))
			{
				// An empty path gives false with a null error and clears DestParams.
				error = null;
				_parameter.DestParams = null;
				return false;
			}

			error = "";
			_parameter.DestParams = new List<object> { _filePicker.Value };

			return true;
		}


		async Task IDestination.Export(IMapControlQvx1 mapcontrol)
		{
			var parameter = _parameter;

			string filename = _filePicker.Value;

			btnOpenResult.Enabled = false;

			parameter.ReportProgress(AppResources.TextRenderAndMerges, LanraVia.eReportStatus.Begin, 1);
				
			var task = Task.Run(async () =>
			{
				var pp = _parameter.Prepare;
										
				var dest = new Wj.ABj((int)pp.Pages[0].out_pixel_w, (int)pp.Pages[0].out_pixel_h);

				pp.ProcessTileAction = (image, x, y, page, webtile) =>
				{
					var img = image.J6F(pp.out_exportscale, true);

					// Each tile is placed by its index times the scaled tile size, minus the page
					// offset: with x=2, width 256 and out_offset_x 100, the tile is pasted at 412.
					double offsetx = x * img.Width - pp.Pages[0].out_offset_x;
					double offsety = y * img.q6L() - pp.Pages[0].out_offset_y;

					dest.FsC(img, (int)offsetx, (int)offsety, false);
				};


				await mapcontrol.ExportMapAsync(_parameter, false);

				// On failure nothing is saved; the status is reported after the task ends.
				if (_parameter.Status != ExportStatus.Success)
					return;

				_parameter.ReportProgress("", LanraVia.eReportStatus.Begin, 0);

				//Save as file
				if (_filePicker.GetFilename(filename, out string file))
					Wj.g1i.SaveBgra(dest.l6a(), file);
			});

			await task;

			if (_parameter.Status != ExportStatus.Success)
			{
				parameter.ReportProgress(_parameter.Status.ToString(), LanraVia.eReportStatus.Finished, 0);
				return ;
			}

			// The link is enabled only once the export succeeds.
			btnOpenResult.Enabled = true;

			parameter.ReportProgress(AppResources.TextSuccess, LanraVia.eReportStatus.Finished, 0);

			return ;
			
		}


	}
}
