using System;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Geo;
using QvLoc.Resources;		//for error message

using Wj;

namespace BelviVo.UI {
	//
	// *** W A R N I N G : this Class is not thread safe !!! ***
	
	/// <summary>
	/// Implements a coordinate input box that feeds from / back to a Coordinate object.
	/// </summary>
	public class CoordinateBox: TableLayout {
		private Label lblLabel ;
		private Label lblPreview ;
		private TextBox textboxCoo;
		
		private Action<bool> _coordinateCheckAction;
		private Coordinate _Coordinate;
		
		/// <summary>
		/// 
		/// </summary>
		/// <param name="coordinateCheckAction">called when the text box changed and said 
		/// coordinate is checked for right syntax. Receives Boolean true
		/// if the input is a valid coordinate.</param>
		public CoordinateBox(string caption, Coordinate coo, 
			Action<bool> coordinateCheckAction, int labelWidth = 0, int boxWidth = 0) : base(2,2) {
				Initializer.DoitOnce();						//obfuscate
				
			_coordinateCheckAction = coordinateCheckAction;
			
			lblLabel = StandardLayouts.ADescription(caption);
			if (labelWidth > 0) {
				lblLabel.Width = labelWidth;
			}

			lblPreview = StandardLayouts.ADescription("");

			textboxCoo = new TextBox();
			// The handler is attached before the initial text is assigned, so the constructor
			// itself runs a parse, fills the preview and sets Coordinate from the formatted value
			// of coo.
			textboxCoo.TextChanged += textboxCoo_TextChanged;
			if (boxWidth > 0) {
				textboxCoo.Width = boxWidth;
			}
			
			textboxCoo.Text = Units.ToStringCoo(coo);
			textboxCoo.ToolTip = QvLoc.Resources.Resources9.r327;

			Padding = (Padding)0;
			Spacing = new Size(3,3);
			
			//  my first xaml-esque implementation
			this.Add(lblLabel, 0, 0);
			this.Add(textboxCoo, 1, 0);
			// Column 1, row 1 puts the preview directly under the input box, while cell 0,1 stays
			// empty.
			this.Add(lblPreview, 1, 1);
		}
		
		
		public Coordinate Coordinate {
			get{return _Coordinate ;}
			set{
				_Coordinate = value;
			}
		}
		
		private void textboxCoo_TextChanged(object sender, EventArgs e) {
			// Coordinate.Empty is only the starting value for the ref parameter; the result is
			// used only when the parse reports success.
			Coordinate coo = Coordinate.Empty ;
			var inputValid = Coordinatesystems.TryParse(textboxCoo.Text, ref coo);
			if (inputValid) {
				textboxCoo.BackgroundColor = SystemColors.ControlBackground;
				lblPreview.Text = Units.ToStringCoo(coo);
			}
			else {
				textboxCoo.BackgroundColor = Colors.Orange;
				lblPreview.Text = Resources7.r1413;
			}
			// On invalid input Coordinate keeps the last successfully parsed value, so it can lag
			// behind what the box shows.
			if (inputValid) {
				//only on success set Coordinate object to parsed result
				Coordinate = coo ;
			}
			// The callback fires on every text change, including the one raised while the
			// constructor assigns the initial text, and it is invoked without a null check, so a
			// callback must be passed.
			_coordinateCheckAction(inputValid);			// call it
		}
		
	}
}
