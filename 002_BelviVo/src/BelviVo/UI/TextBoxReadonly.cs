/*
 * Text area that becomes read-only with a control-coloured background once loaded, and can fill a
 * table row that stretches vertically.
 */
using System;
using Eto.Forms;
using Eto.Drawing;

namespace BelviVo.UI
{
	public class TextBoxReadonly : TextArea
	{
		public int MinHeight
		{
			get => Height;
			set => Height = value;
		}

		public TableRow AsTableRow()
		{
			return new TableRow((TableCell)this)
			{
				ScaleHeight = true
			};
		}

		protected override void OnLoad(EventArgs a)
		{
			base.OnLoad(a);
			// Applied on load, so any ReadOnly value set earlier is overwritten.
			base.ReadOnly = true;
			base.BackgroundColor = SystemColors.Control;
		}
	}
}
