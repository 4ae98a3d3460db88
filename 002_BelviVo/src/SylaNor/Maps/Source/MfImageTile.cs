/*
 * A Tile that also holds an image of type Wj.ABj and the Mapsforge points of interest for that
 * tile, both as plain get/set properties.
 */
using MapsforgeSharp.Core.Datastore;
using System.Collections.Generic;

namespace SylaNor.Maps.Source
{
    internal class MfImageTile : LanraVia.Qmv.Tile
    {
        private Wj.ABj _image;

        /// <summary>
        /// Stored by reference as given and null until set.
        /// </summary>
        private IList<PointOfInterest> _pois;

        public Wj.ABj Image
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
            }
        }

        public IList<PointOfInterest> Pois
        {
            get
            {
                return _pois;
            }
            set
            {
                _pois = value;
            }
        }
    }
}
