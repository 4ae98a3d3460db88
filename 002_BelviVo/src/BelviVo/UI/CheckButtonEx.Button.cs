namespace BelviVo.UI {
	public partial class CheckButtonEx {
		/// <summary>
		/// The toolbar button of the toggle in the given group, showing the toggle's image.
		/// </summary>
		private StatusButton GetButton(string group) {
			return new StatusButton(Image) { Tag = group, ToolTip = ToolTip };
		}
	}
}
