/*
 * Converts between scene vectors and map coordinates on a flat surface with altitude held at zero.
 * X and Y are scaled by _factor and shifted by Offset, and the main layer translates between
 * pixels and coordinates.
 */
using OpenTK;

using LanraVia;
using LanraVia.Geo;
using static LanraVia.Geo.Units;

namespace SylaNor.Maps.World.Shape
{
	public class Flat3DNoAlt : Flat3D
	{
		public Flat3DNoAlt(Wj.FbB manager) : base(manager)
		{
		}

		public override Coordinate ToCoordinate(Vector3 v)
		{
			var coo = new Coordinate();
			coo.Unit = _bb.Unit;
			coo.Longitude = (v.X + Offset.X) / _factor;
			coo.Latitude = (v.Y + Offset.Y) / _factor;
			coo.Altitude = 0;
			return _mainLayer.PixelToCoordinate(coo);
		}

		public override Vector3 ToVector(Coordinate c)
		{
			if (c.Unit == eUnits.DEGREES && _bb.Unit == eUnits.UNITS)
			{
				_mainLayer.CoordinateToPixel(c, out float x, out float y);
				// Y is flipped against the box height: with height 1000, pixel 200 becomes 800.
				y = (float)_bb.Height - y;
				return (Vector3)new Vector3d(x * _factor - Offset.X, y * _factor - Offset.Y, 0);
			}
			if (c.Unit == _bb.Unit)
			{
				return (Vector3)new Vector3d(c.Longitude * _factor - Offset.X, c.Latitude * _factor - Offset.Y, 0);
			}
			// Any other unit pairing yields the origin.
			return Vector3.Zero;
		}
	}
}
