using LanraVia.Geo;
using Wj;

namespace SylaNor.Maps.Source
{
    public partial class VectorMapSource
    {
        Iwz FbB.TilePreparer => TilePreparer as Iwz;
    }
}
