/*
 * Stores an image value on a tile through a read-write property.
 */
using System.Resources;

namespace SylaNor.Maps.Source
{
    class QmvImageTile : LanraVia.Qmv.Tile
    {
        Wj.ABj _image;
        public Wj.ABj Image { get { return _image; } set { _image = value; } }
    }
}
