using LanraVia.Geo;
using Wj;

namespace SylaNor.Maps.Source
{
	public partial class RasterMapSource
	{
		internal IMapControlQvx1 MapControl => _mapControl;

		Iwz FbB.TilePreparer => TilePreparer as Iwz;
	}
}
