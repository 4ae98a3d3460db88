using Eto.Drawing;
using Eto.Forms;

namespace BelviVo.Planning
{
	public partial class TourPlanning
	{
		/// <summary>
		/// The bold title row at the top of a planning panel.
		/// </summary>
		public static TableCell ASl(string title)
		{
			return new TableCell(new Label { Text = title, Font = SystemFonts.Bold() });
		}
	}
}
