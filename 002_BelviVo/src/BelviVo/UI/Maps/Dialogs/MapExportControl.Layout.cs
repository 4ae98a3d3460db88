using System.Collections.Generic;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Localization;
using SylaNor.Maps;
using SylaNor.Maps.Export;

namespace BelviVo.UI.Maps.Dialogs
{
	public partial class MapExportControl : IMessageListener
	{
		/// <summary>
		/// The export panel of a map window: the destination's own options, the scale or level,
		/// the area, a preview and the start button. The preview is refreshed whenever one of
		/// them changes.
		/// </summary>
		public MapExportControl(IMapControlQvm3 mapControl, MapExportParameter parameter)
		{
			_mapControlQvm3 = mapControl;
			_mapControl = mapControl?.PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetWorld) as IMapControlQvx1;
			_parameter = parameter;

			_results = new TextBoxReadonly();
			_image = new ImageView();
			_image.MouseDoubleClick += OnRefreshMouse;
			_exportProgress = new ReportProgressControl(true, true);
			_refereshProgress = new ReportProgressControl(false);

			printscalepicker = new OptionPicker<double>(AppResources.MapScale1) { Values = new List<double> { 5000, 10000, 25000, 50000, 100000, 200000, 500000 } };
			printscalepicker.SelectedItem = _parameter.PrintRealMapScale;
			printscalepicker.OnNewValue += OnNewPrintScale;

			exportscalepicker = new OptionPicker<int>("%") { Values = new List<int> { 25, 50, 100, 200, 400 } };
			exportscalepicker.SelectedItem = _parameter.ExportScalePercent;
			exportscalepicker.OnNewValue += OnNewExportScale;

			exportlevelpicker = new LabelNumericStepper("Level", _parameter.ExportLevel, 0, 22, 1);
			exportlevelpicker.OnNewValue += OnNewExportLevel;

			var btnArea = new Button { Text = "Area" };
			btnArea.Click += btnArea_Click;
			btnStart = new Button { Text = "Start", Enabled = false };
			btnStart.Click += btnStart_Click;

			_worker = new MapExportWorker(_mapControl, _exportProgress.ReportProgress);
			_dest = MapExportWorker.GetDestination(_parameter);

			Content = StandardLayouts.VerticalMargin(_dest?.ParameterControl, printscalepicker, exportscalepicker, exportlevelpicker,
				StandardLayouts.CenterVertical(btnArea, _refereshProgress), _image, StandardLayouts.CenterVertical(btnStart, _exportProgress), _results);
			_loaded = true;
		}

		/// <summary>
		/// The preview follows the map, not the selection.
		/// </summary>
		public void UpdateSelection(Selection selection)
		{
		}
	}
}
