/*
 * Builds a panel where the user enters a coordinate and presses a button that passes it to the
 * draw manager's SetFocus. The button is enabled only while the entry box's callback reports valid
 * input.
 */
using Eto.Forms;
using Eto.Drawing;

using LanraVia;
using LanraVia.Geo;
using LanraVia.Localization;
using BelviVo.UI;
using BelviVo.UI.Controls;
using QvLoc.Resources;

namespace SylaNor.Maps.World.Draw
{
	public class EnterCoordinateControl : Panel
	{
		public EnterCoordinateControl(DrawManager mananger)
		{
			const int _buttonSize = 80;
			const int _boxHeight = 200;

			var box = new GroupBox() { Text = AppResources.TextCoordinate };

			// Declared before the button so the click lambda can capture it, and assigned below.
			CoordinateBox coobox = null;
			var button1 = new Button() { Text = Wj.SJ0.Q903(20822), Enabled = false };
			button1.Click += (s, e) =>
			{
				var coo = coobox.Coordinate;
				mananger.SetFocus(coo);
			};

			coobox = new CoordinateBox(AppResources.TextCoordinate, Coordinate.Empty, (ok) =>
			{
				button1.Enabled = ok;
			}, _buttonSize, _boxHeight);

			box.Content = StandardLayouts.VerticalMargin(coobox, button1);

			Content = StandardLayouts.VerticalMargin(box);
			this.Padding = 6;
		}
	}

}
