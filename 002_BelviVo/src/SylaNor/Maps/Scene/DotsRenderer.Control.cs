namespace SylaNor.Maps.Scene
{
	public partial class DotsRenderer
	{
		public DotsRenderer(IMapControlQvx1 mapControl)
		{
			_mapControl = mapControl;
		}
	}
}
