/*
 * Stores a camera snapshot: view vectors, altitude, viewport size, level, geographic position,
 * resolution and world mode, as a value type whose equality and hash cover its fields.
 */
using OpenTK;

using LanraVia;
using LanraVia.Geo;
using LanraVia.Maps;
using SylaNor.Maps.OTK;

namespace SylaNor.Maps.World.Shape
{
	public struct CameraPosition
	{
		internal Vector3 Position;
		internal Vector3 Up;
		internal Vector3 Lookat;
		internal bool Ok;
		internal float  AltWorld;
		internal Size<int>   ViewportSize;
		internal int Level;
		internal Coordinate GeoPosition;
		internal double ResolutionMeterPerPixel;
		internal Worldmodes Worldmode;

	    public override bool Equals(object o)
	    {
	        // Compares every field.
	        if (!(o is CameraPosition))
	            return false;
	        // Only another CameraPosition can match; object.Equals treats two null GeoPositions as
	        // equal and a single null as unequal.
	        CameraPosition other = (CameraPosition)o;
	        return this.Position.Equals(other.Position) &&
	               this.Up.Equals(other.Up) &&
	               this.Lookat.Equals(other.Lookat) &&
	               this.Ok == other.Ok &&
	               this.AltWorld.Equals(other.AltWorld) &&
	               this.ViewportSize.Equals(other.ViewportSize) &&
	               this.Level == other.Level &&
	               object.Equals(this.GeoPosition, other.GeoPosition) &&
	               this.ResolutionMeterPerPixel.Equals(other.ResolutionMeterPerPixel) &&
	               this.Worldmode.Equals(other.Worldmode);
	    }

	    public override int GetHashCode()
	    {
	        int hash = 0;

	        // Ok and Level are left out of the XOR hash; equal values still hash alike, so this
	        // only raises collisions.
	        hash = this.Position.GetHashCode() ^
	               this.Up.GetHashCode() ^
	               this.Lookat.GetHashCode() ^
	               this.AltWorld.GetHashCode() ^
	               this.ViewportSize.GetHashCode() ^
	               this.Worldmode.GetHashCode() ^
	               this.ResolutionMeterPerPixel.GetHashCode();

	        // A null GeoPosition adds nothing, consistent with Equals matching two nulls.
	        if (this.GeoPosition != null)
	            hash ^= this.GeoPosition.GetHashCode();

	        return hash;
	    }
	}
}
