/*
 * Reuses the flat zero-altitude mapping unchanged and adds no behaviour of its own.
 */
using OpenTK;

using LanraVia;
using LanraVia.Geo;
using static LanraVia.Geo.Units;

namespace SylaNor.Maps.World.Shape
{
	public class FlatOrtho : Flat3DNoAlt
	{
		public FlatOrtho(Wj.FbB manager) : base(manager)
		{
		}
	}
}
