/*
 * Builds a colour panel for the marks selected in a details view and copies values between the
 * panel and those marks. The constructor lays out a row with two colour pickers. When the
 * selection can carry data colours, it adds a second row with a colour-source picker and a legend
 * image, and a pair of radio buttons chooses between the two rows. smv loads the panel from a
 * selection, and Am3 writes it back into each mark of the details selection. Both finish by
 * redrawing the legend, and every edit raises the callback passed to the constructor.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using LanraVia.Db.Style;
using LanraVia.Localization;

namespace BelviVo.UI.Xplorer
{
    public class ColorsControl
	{
		private DetailsControl _details;
		private LabelCheckboxColorpicker? _color1;
		private LabelCheckboxColorpicker? _color2;
		private OptionPicker<eFlagsStyle>? _pickerSegmentColors;
		private ImageView? _segmentColorsLegend;
		/// <summary>
		/// Set once in the constructor; it gates the second row, the flag handling in smv and Am3,
		/// and the legend.
		/// </summary>
		private bool _hasDataColors;

		private RadioButton? _rbColors1, _rbColors2;

		/// <summary>
		/// The colour-source bits of Flagstyle.
		/// </summary>
		const int ColorSourceMask = (int)(eFlagsStyle.FirstColorFromSegmentAlt | eFlagsStyle.FirstColorFromSegmentSpeedKmH | eFlagsStyle.FirstColorFromSegmentRoadSurface | eFlagsStyle.FirstColorFromSegmentIndex | eFlagsStyle.FirstColorFromSegmentHeartbeats | eFlagsStyle.FirstColorFromSegmentCadenz);
		
		public Control Control { get; private set; } = null!;

        public ColorsControl(DetailsControl details, Action onnewvalueaction)
		{
			_details = details;

			// Shared width for both radio buttons, so the two rows line up.
			var i = 80;

            var table = new TableLayout() { Spacing = new(3, 3) };

			// Poi selections qualify only when the first marked item is a drawing that is not a
			// point; the other items are not checked.
			_hasDataColors = details._selection.Datatype == eDatatypes.Gps || details._selection.Datatype == eDatatypes.DataImport ||  (details._selection.Datatype == eDatatypes.Poi && (details._selection.MarkFirstItem as DrawingEntity)!.EntityType != DrawingEntityType.Point);

            _rbColors1 = new RadioButton {Text = AppResources.AppBarSelect + "1", Width = i};
			// Passing _rbColors1 puts both buttons in one group, so checking one unchecks the
			// other.
			_rbColors2 = new RadioButton(_rbColors1) { Text =AppResources.ColormodeData+ "2", Width = i};

			_color1 = new LabelCheckboxColorpicker(null);
			_color1.OnNewValue += (e) => onnewvalueaction();

			_color2 = new LabelCheckboxColorpicker(AppResources.TextOutline);
			_color2.OnNewValue += (e) => onnewvalueaction();	

			table.Rows.Add(StandardLayouts.CenterVertical(_rbColors1, _color1, _color2));

			if (_hasDataColors)
			{
				List<string> valueLabels;
				List<eFlagsStyle> values;
				if (details._selection.Datatype != eDatatypes.Gps)
				{
					valueLabels = new List<string>() { AppResources.ParameterAlt, AppResources.ParameterSpeed };
					values = new List<eFlagsStyle>() { eFlagsStyle.FirstColorFromSegmentAlt, eFlagsStyle.FirstColorFromSegmentSpeedKmH };
				}
				else
				{
					valueLabels = new List<string>() { AppResources.ParameterAlt, AppResources.ParameterSpeed, "Index", AppResources.Cadenz, AppResources.TextHeartbeats };
					values = new List<eFlagsStyle>() { eFlagsStyle.FirstColorFromSegmentAlt, eFlagsStyle.FirstColorFromSegmentSpeedKmH, eFlagsStyle.FirstColorFromSegmentIndex, eFlagsStyle.FirstColorFromSegmentCadenz, eFlagsStyle.FirstColorFromSegmentHeartbeats };
				}
				// Road surface is appended last in both branches, so GPS offers six sources and
				// the other data types offer three.
				valueLabels.AddRange(new List<string>() { AppResources.enum_PoiGroup_Road_Surface + AppResources.Cadenz });
				values.Add(eFlagsStyle.FirstColorFromSegmentRoadSurface);

				_pickerSegmentColors = new OptionPicker<eFlagsStyle>(null);
				_pickerSegmentColors.ValueLabels = valueLabels;
				_pickerSegmentColors.Values = values;
				_pickerSegmentColors.OnNewValue += (v) => onnewvalueaction();

				_segmentColorsLegend = new ImageView();

                // Because the buttons are grouped, checking either one changes _rbColors1, so this
                // single handler enables the matching row in both cases.
                _rbColors1.CheckedChanged += (s, e) =>
                {
                    _color1.Enabled = _rbColors1.Checked;
                    _color2.Enabled = _rbColors1.Checked;
                    _pickerSegmentColors!.Enabled = _rbColors2!.Checked;
                    _segmentColorsLegend!.Enabled = _rbColors2.Checked;
                    onnewvalueaction();
                };

				table.Rows.Add(StandardLayouts.CenterVertical(_rbColors2, _pickerSegmentColors, _segmentColorsLegend));
            }
			else
			{
				// Without data colours, the first row is always the active mode, so its button is
				// checked and hidden.
				_rbColors1.Checked = true;
				_rbColors1.Visible = false;
			}

			// The empty row takes up the remaining height, which keeps the real rows at the top.
			table.Rows.Add(null);

            var expanderEx = new ExpanderEx(AppResources.ParameterColor, true) {Header = new Label { Text = AppResources.ParameterColor }, Content = table};

            Control = expanderEx;
		}

        void RefreshLegend()
        {
            if (_hasDataColors && _segmentColorsLegend != null)
                _segmentColorsLegend.Image = EtoHelper.GetImage(_details._selection.MarkExFirstItem);
        }

        public void smv(LanraVia.Db.Selection m)
        {
            // Distinct leaves one entry when all marks share a colour and several when they
            // differ.
            var colorList = m.Select(s => (s.Mark as IMarkStyle)!.GetColorAndUse(1)).Distinct().ToList();
            var colorList2 = m.Select(s => (s.Mark as IMarkStyle)!.GetColorAndUse(2)).Distinct().ToList();

            _color1!.SetValues(colorList);
            _color2!.SetValues(colorList2);

            if (!_hasDataColors)
                return;

            var styles = m.Select(s => (eFlagsStyle)((s.Mark as IMarkStyle)!.Flagstyle & ColorSourceMask)).Distinct().ToList();

            // When every mark has no source bit, the picker shows altitude. A mix such as 0 and
            // Speed keeps the 0 in the list.
            if (styles.Count == 1 && styles[0] == 0)
                styles = new List<eFlagsStyle>() { eFlagsStyle.FirstColorFromSegmentAlt };

            _pickerSegmentColors!.SetMultiValue(styles);
            _segmentColorsLegend!.Image = null;

            var boolList = m.Select(s => s.Mark.UseSegmentColor()).Distinct().ToList();

            // When marks disagree on segment colouring, both buttons are cleared, and Am3 then
            // leaves the UseColorFromSegments bit untouched.
            if (boolList.Count == 1)
            {
                _rbColors1!.Checked = !boolList.First();
                _rbColors2!.Checked = boolList.First();
            }
            else
            {
                _rbColors1!.Checked = false;
                _rbColors2!.Checked = false;
            }
            
            RefreshLegend();
        }

		public void Am3(ref WhatsChanging changing)
		{
			// This writes to the details selection, not to the selection last given to smv.
			for (int i=0;i<_details._selection.Count;i++)
			{
				var s = (_details._selection[i].Mark as IMarkStyle)!;
				
				if (_color1!.HasValue)
					s.SetColorAndUSe(1, _color1.Value);

				if (_color2!.HasValue)
                   	s.SetColorAndUSe(2, _color2.Value);

				// This replaces the colour-source bits with the chosen source, and sets
				// UseColorFromSegments when a mode is checked. Any other bits are kept.
				if (_hasDataColors)
				{
					var flags = s.Flagstyle;
					var source = (int)_pickerSegmentColors!.SelectedItem;
					// A picker value of 0 keeps each mark's own source bits. Picking Speed on a
					// mark with Alt and other bits clears Alt, sets Speed and keeps the rest.
					if (source != 0)
						flags = (flags & ~ColorSourceMask) | source;
					// A checked second button sets the segment bit, and a checked first button
					// clears it.
					if (_rbColors1!.Checked || _rbColors2!.Checked)
						flags = (flags & ~(int)eFlagsStyle.UseColorFromSegments) | (_rbColors2!.Checked ? (int)eFlagsStyle.UseColorFromSegments : 0);
					s.Flagstyle = flags;
				}
			}

			// Redrawn after the flags change, from the first marked item.
			RefreshLegend();
		}
	}
}
