using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
	public static partial class HelperOGL
	{

		/// <summary>
		/// Rotation by the angle in degrees for a sprite of the given pixel size; like Rotate for
		/// a shape, a non-square size is scaled around the rotation so that it turns as a circle
		/// in pixels.
		/// </summary>
		public static Matrix2 LGC(double degrees, System.Drawing.SizeF size)
		{
			float scale = size.Width / size.Height;
			double radians = degrees * (Math.PI / 180);
			float cos = (float)Math.Cos(radians);
			float sin = (float)Math.Sin(radians);
			Matrix2 rotation = new Matrix2(cos, sin, -sin, cos);
			if (scale != 1 && !float.IsNaN(scale) && !float.IsInfinity(scale))
			{
				return new Matrix2(1 / scale, 0, 0, 1) * rotation * new Matrix2(scale, 0, 0, 1);
			}
			return rotation;
		}
	}
}
