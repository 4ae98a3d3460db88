/*
 * Builds a named world waypoint layer with an empty photo item and draw order 140000.
 */
using LanraVia.Db;
using SylaNor.Maps.Source;

namespace SylaNor.Maps.Source
{
    public class PhotosLayer : WaypointsLayerWorld
	{
        public PhotosLayer(string name)
		{
		    _dummy = new PhotoEx(new Photo(), null);
		    _name = name;

            DrawOrder = 140000;
        }
	}
}
