/*
 * Chooses an export destination from a parameter's format and runs a map export in two steps:
 * background preparation, then the export itself. PrepareAsync gives the parameter limits taken
 * from the map layer's saved list and the progress callback before the destination prepares, so it
 * comes before ExportAsync. CanExport shows the destination's message as a warning when its check
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Eto.Forms;
using LanraVia;

namespace SylaNor.Maps.Export
{
	public class MapExportWorker
	{
		static readonly Dictionary<MapExportFormat, IDestination> _destCache;

		IMapControlQvx1 _mapControl;
		ReportProgressDelegate _progress;

		static MapExportWorker()
		{
			_destCache = new Dictionary<MapExportFormat, IDestination>();
		}

		public MapExportWorker(IMapControlQvx1 mapControl,
		  ReportProgressDelegate progress)
		{
			_mapControl = mapControl;
			_progress = progress;
		}

		public async Task PrepareAsync(
		  IDestination destination, MapExportParameter parameter)
		{
			// Task.Run unwraps the async lambda, so awaiting it waits until PrepareExport itself
			// finishes.
			await Task.Run(async () =>
			{
				parameter.Prepare = new Preparation();
				parameter.Prepare.Limits =
					Limits.GetLimits(_mapControl.Layer.SaveList());

				parameter.ReportProgress = _progress;

				Task task = destination.PrepareExport(parameter, _mapControl);

				await task;
			});
		}

		public async Task ExportAsync(IDestination destination)
		{
			await destination.Export(_mapControl);
		}

		public bool CanExport(IDestination destination, MapExportParameter parameter)
		{
			string message;
			if (!destination.P1d0(out message))
			{
				MessageBox.Show(message, MessageBoxType.Warning);
				return false;
			}
			return true;
		}

		public static IDestination GetDestination(object parameter)
		{
			// Clearing first keeps one entry at most, so Add never meets a duplicate key; an
			// unmatched format stores and returns null.
			_destCache.Clear();

			MapExportParameter exportParameter = (MapExportParameter)parameter;
			MapExportFormat format = exportParameter.Format;

			IDestination destination = null;
			switch (format)
			{
				case MapExportFormat.Raster_Png_32:
				case MapExportFormat.Raster_Jpg:
					destination = new ImageDest(exportParameter);
					break;
				case MapExportFormat.Raster_Qmv:
					destination = new QmvDest(exportParameter);
					break;
				case MapExportFormat.Raster_Qmz:
					destination = new QmzDest(exportParameter);
					break;
				case MapExportFormat.Printer:
					destination = new PrinterDest(exportParameter);
					break;
			}

			_destCache.Add(format, destination);
			return _destCache[format];
		}
	}
}
