/*
 * Reads one vector tile from a fixed local path, parses its layers and converts the first layer to
 * GeoJSON using fixed tile coordinates.
 */
using System.Windows.Controls;
using Mapbox.Vector.Tile;
using Newtonsoft.Json;
using LanraVia;

namespace SylaNor.Maps.Source.Mapbox
{
	public class Test
	{
		public static void ParseVectorTile()
		{
			using (var fs = System.IO.File.OpenRead(@"F:\uk\57\4823.mvt"))
			{
				var data = VectorTileParser.Parse(fs);
				var d = data[0].ToGeoJSON(4823, 6160, 14);
			}

		}
	}
}
