namespace SylaNor.Maps.Source
{
	public partial class RasterMapSource
	{
		internal IMapControlQvx1 MapControl => _mapControl;
	}
}
