namespace BelviVo.UI.Xplorer
{
	public partial class TreeControl
	{
		/// <summary>
		/// The tree of the given explorer, whose list shows what is selected here.
		/// </summary>
		public TreeControl(XplorerControlWithToolbar xplorer) : this()
		{
			_xplorer = xplorer;
		}
	}
}
