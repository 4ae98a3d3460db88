using OpenTK;

using LanraVia;
using QvX.Geo;
using QvX.Geo.Units;
using QvX.Launcher.UI;
using QvX.Math;
using QvX.Tools;

namespace SylaNor.Maps.World.Shape
{
	/// <summary>
	/// Adds nothing over the base; altitude is dropped as in the base.
	/// </summary>
	public class FlatOrtho : Flat3DNoAlt
	{
		public FlatOrtho(MapLayer manager) : base(manager)
		{
		}
	}
}
