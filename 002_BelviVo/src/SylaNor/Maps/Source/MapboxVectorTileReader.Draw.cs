using GeoJSON.Net.Geometry;
using Mapbox.Vector.Tile;

namespace SylaNor.Maps.Source
{
	public partial class MapboxVectorTileReader
	{
		/// <summary>
		/// Adds the lines of one layer of a vector tile to the scene, in the order the layers come
		/// in the tile; the tile has no style of its own, so they take the sample line style.
		/// </summary>
		private void DrawTile(VectorTileLayer layer, int x, int y, int level)
		{
			int draworder = ++_layerOrder;
			foreach (var feature in layer.ToGeoJSON(x, y, level).Features)
			{
				if (feature.Geometry is LineString line && line.Coordinates.Count > 1)
				{
					LineStringToPixels(line, out float[] xs, out float[] ys);
					_scene.AddElement(draworder, xs, ys, SampleStyles._styleBlack, null, null, false);
				}
			}
		}

		private int _layerOrder;
	}
}
