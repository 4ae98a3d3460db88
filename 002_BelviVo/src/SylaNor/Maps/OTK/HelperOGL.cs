using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Graphics;
using SkiaSharp;
using System.Threading;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using MO = System.Runtime.CompilerServices.MethodImplOptions;

namespace SylaNor.Maps.OTK
{
	public static partial class HelperOGL
	{
		/// <summary>
		/// Holds the GL name of the 1x1 white texture; it is null until EmptyTexture is first read
		/// and afterwards returns that same name.
		/// </summary>
		static int? _emptyTexture;
		
		/// <summary>
		/// Multiplies the position as a row vector (w = 1) by the matrix and divides by W to get
		/// normalized device coordinates. It then maps them into the viewport; Z is dropped.
		/// </summary>
		[M(MO.NoInlining)]
		public static Vector2 ProjectFast(Vector3 position, float x, float y, float width, float height, Matrix4 transformation)
		{
			var r = new Vector4();
			r.X = position.X * transformation.M11 + position.Y * transformation.M21 + position.Z * transformation.M31 + transformation.M41;
			r.Y = position.X * transformation.M12 + position.Y * transformation.M22 + position.Z * transformation.M32 + transformation.M42;
			r.Z = position.X * transformation.M13 + position.Y * transformation.M23 + position.Z * transformation.M33 + transformation.M43;
			r.W = position.X * transformation.M14 + position.Y * transformation.M24 + position.Z * transformation.M34 + transformation.M44;

			r = r / r.W;
			// Maps -1..1 onto x..x+width. For example, r.X = 0.5 with x = 0 and width = 800 gives
			// 0 + 800 * 0.75 = 600.
			r.X = x + width * ((r.X + 1) / 2);
			r.Y = y + height * ((r.Y + 1) / 2);

			return new Vector2(r.X, r.Y);
		}

		/// <summary>
		/// Does the reverse of ProjectFast's viewport step: window coordinates become -1..1, then
		/// the result is multiplied by the given matrix and divided by W.
		/// </summary>
		[M(MO.NoInlining)]
		public static Vector3 UnProjectFast(Vector3 position, float x, float y, float width, float height, float minZ, float maxZ, Matrix4 transformation)
		{
			var srcVector = new Vector4();
			srcVector.X = (position.X - x) / width * 2 - 1;
			srcVector.Y = (position.Y - y) / height * 2 - 1;
			// With minZ = 0 and maxZ = 1, a depth of 0.5 maps to 0.5 / 1 * 2 - 1 = 0.
			srcVector.Z = position.Z / (maxZ - minZ) * 2 - 1;

			var result = new Vector4();
			result.X = srcVector.X * transformation.M11 + srcVector.Y * transformation.M21 + srcVector.Z * transformation.M31 + transformation.M41;
			result.Y = srcVector.X * transformation.M12 + srcVector.Y * transformation.M22 + srcVector.Z * transformation.M32 + transformation.M42;
			result.Z = srcVector.X * transformation.M13 + srcVector.Y * transformation.M23 + srcVector.Z * transformation.M33 + transformation.M43;
			result.W = srcVector.X * transformation.M14 + srcVector.Y * transformation.M24 + srcVector.Z * transformation.M34 + transformation.M44;
			result = result / result.W;

			return new Vector3(result.X, result.Y, result.Z);
		}

		/// <summary>
		/// A zero vector is returned unchanged, because normalizing it would divide by a zero
		/// length and give NaN components.
		/// </summary>
		[M(MO.NoInlining)]
		public static Vector3 Normalize(Vector3 v)
		{
			if(v == Vector3.Zero )
			{
				return v;
			}

			var result = v;
			result.Normalize();
			return result;
		}

		/// <summary>
		/// Clamps the width to the range from Item1 to Item2 of GLDiagnose.LineWidthSupported. With
		/// a range of (1, 10), 0.5 becomes 1, 4 stays 4 and 20 becomes 10.
		/// </summary>
		[M(MO.NoInlining)]
		public static void SetLineWdith(float lineWidth)
		{
			if(lineWidth < GLDiagnose.LineWidthSupported.Item1)
			{
				GL.LineWidth(GLDiagnose.LineWidthSupported.Item1);
				return;
			}
			if( 	(lineWidth >= GLDiagnose.LineWidthSupported.Item1 ) &&
					(lineWidth <= GLDiagnose.LineWidthSupported.Item2))
			{
				GL.LineWidth(lineWidth);
				return;
			}
			GL.LineWidth(GLDiagnose.LineWidthSupported.Item2);
		}

		/// <summary>
		/// XORs the hashes of the three components, so vectors whose components are permuted, such
		/// as (1, 2, 3) and (2, 1, 3), hash alike.
		/// </summary>
		[M(MO.NoInlining)]
		public static int GetHashCode(this Vector3 a)
		{
			return a.X.GetHashCode() ^ a.Y.GetHashCode() ^ a.Z.GetHashCode();
		}

		public static int EmptyTexture
		{
			// Creates the texture lazily in whatever GL context is current on the first call and
			// leaves it bound to Texture2D.
			[M(MO.NoInlining)]
			get
			{
				if(_emptyTexture.HasValue)
				{
					return _emptyTexture.Value;
				}

				_emptyTexture = GL.GenTexture();
				GL.BindTexture(TextureTarget.Texture2D, _emptyTexture.Value);

				// The default minifying filter samples mipmaps. Only level 0 is uploaded, so
				// Nearest is needed for the texture to be usable.
				GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Nearest);
				byte[] pixel = new byte[] { 255, 255, 255, 255 };
				GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, 1, 1, 0, PixelFormat.Rgba, PixelType.UnsignedByte, pixel);

				return _emptyTexture.Value;
			}
		}

		/// <summary>
		/// GL returns rows bottom-up from the framebuffer origin, and they are copied as-is with no
		/// vertical flip. Disposing the lock data in finally releases the bitmap even if ReadPixels
		/// throws.
		/// </summary>
		[M(MO.NoInlining)]
		public static Eto.Drawing.Bitmap GetScreenShot( int Width, int Height)
		{
			Eto.Drawing.Bitmap bmp = new Eto.Drawing.Bitmap(Width, Height, Eto.Drawing.PixelFormat.Format32bppRgba);
			Eto.Drawing.BitmapData data = bmp.Lock();

			try
			{
				GL.ReadPixels(0, 0, Width, Height, global::OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Data);
			}
			finally
			{
				if (data != null)
					data.Dispose();
			}

			return bmp;
		}

		/// <summary>
		/// The name comes from the current tick count and has no directory, so the file lands in
		/// the working directory; the returned string is that relative name.
		/// </summary>
		[M(MO.NoInlining)]
		public static string SaveScreenShot(object image)
		{
			string file = "";
			long dt = 0;

			dt = DateTime.Now.Ticks;
			file = "screenshot_" + dt.ToString() + ".jpg";
			((Eto.Drawing.Bitmap)image).Save(file, Eto.Drawing.ImageFormat.Png);

			return file;
		}
		
		/// <summary>
		/// The new texture is left bound, and its name is returned even when the upload inside
		/// getBitmapAndUploadToGPU fails. In that case the texture has parameters but no image.
		/// </summary>
		[M(MO.NoInlining)]
		public static int UploadGI(object argb, bool smooth = false, bool clampToEdge = true)
		{
			int t = GL.GenTexture();
			GL.BindTexture(TextureTarget.Texture2D, t);

			if(clampToEdge)
			{
				GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
				GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);
			}

			// The value comes from the TextureMagFilter enum but is also used as the min filter.
			// Linear and Nearest are non-mipmap filters, so level 0 alone is enough.
			int filter = smooth ? (int)TextureMagFilter.Linear : (int)TextureMagFilter.Nearest;
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, filter);
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, filter);

			Supress();

			getBitmapAndUploadToGPU(argb);
			
			return t;
		}

		/// <summary>
		/// Bitmaps below 24 bits per pixel are skipped. Any exception, including a failed cast when
		/// the object is not an Eto bitmap, returns silently.
		/// </summary>
		[M(MO.NoInlining)]
		static void getBitmapAndUploadToGPU(object image, int level = 0)
		{
			try
			{
				var bitmap = (Eto.Drawing.Bitmap)image;
				using (Eto.Drawing.BitmapData data = bitmap.Lock())
				{
					if(data.BitsPerPixel >= 24)
					{
						GL.TexImage2D(TextureTarget.Texture2D, level,
							GetPixelInternalFormat(data.BitsPerPixel), bitmap.Width, bitmap.Height, 0,
							GetPixelDataFormat(data.BitsPerPixel),
							PixelType.UnsignedByte, data.Data);
					}
				}

				Supress();
			}
			catch (Exception)
			{
				return;
			}
		}

		/// <summary>
		/// Only 24 bits selects Bgr; every other depth, such as 32, is treated as Bgra.
		/// </summary>
		[M(MO.NoInlining)]
		public static PixelFormat GetPixelDataFormat(int pixelBits)
		{
			return pixelBits == 24 ? PixelFormat.Bgr : PixelFormat.Bgra;
		}

		[M(MO.NoInlining)]
		public static PixelFormat GetPixelDataFormatLegacy(int pixelBits)
		{
			return pixelBits == 24 ? PixelFormat.Bgr : PixelFormat.Bgra;
		}

		/// <summary>
		/// The 24-bit Rgb case pairs with Bgr from GetPixelDataFormat, and all other depths get
		/// Rgba.
		/// </summary>
		[M(MO.NoInlining)]
		public static PixelInternalFormat GetPixelInternalFormat(int pixelBits)
		{
			return pixelBits == 24 ? PixelInternalFormat.Rgb : PixelInternalFormat.Rgba;
		}

		public static PixelFormat jGJ(int pixelBits)
		{
			return GetPixelDataFormat(pixelBits);
		}

		public static PixelInternalFormat AGo(int pixelBits)
		{
			return GetPixelInternalFormat(pixelBits);
		}

		/// <summary>
		/// The caller's boundTexture caches the last bound name to skip redundant GL calls. It goes
		/// stale if other code binds a texture without updating it.
		/// </summary>
		[M(MO.NoInlining)]
		internal static void BindTexture(int texture, ref int boundTexture)
		{
			if(boundTexture == texture)
				return;

			GL.BindTexture(TextureTarget.Texture2D, texture);
			boundTexture = texture;
		}

		/// <summary>
		/// Conjugates the rotation with an aspect scale. For a 200x100 shape the scale is 2, so x
		/// is scaled by 2, rotated, then scaled by 1/2, which keeps the rotation looking correct in
		/// stretched space.
		/// </summary>
		[M(MO.NoInlining)]
		public static Matrix2 Rotate(double degrees, System.Drawing.SizeF shape)
        {
			float scale = shape.Width / shape.Height;
			double radians = degrees * (Math.PI / 180);
			float cos = (float)Math.Cos(radians);
			float sin = (float)Math.Sin(radians);
			Matrix2 rotation = new Matrix2(cos, sin, -sin, cos);
			if(scale != 1 ) { return new Matrix2(1 / scale, 0, 0, 1) * rotation * new Matrix2(scale, 0, 0, 1); }
			return rotation;
		}

		/// <summary>
		/// Zero is GL's "no texture" name and is skipped. Resetting the caller's variable to 0
		/// makes repeated calls harmless.
		/// </summary>
		[M(MO.NoInlining)]
		internal static void DeleteTexture(ref int e)
		{
			if(e != 0)
			{
				GL.DeleteTexture(e);
				e = 0;
			}
		}

		/// <summary>
		/// Disposes when non-null and clears the caller's reference, so a second call does nothing.
		/// </summary>
		[M(MO.NoInlining)]
		internal static void DeallocateVertexArray(ref VertexArray<TextureVertex> t)
		{
			t?.Dispose();
			t = null;
		}

		[M(MO.NoInlining)]
		internal static void DeallocateVertexArray(ref VertexArray<TextureVertexNormal> t)
		{
			t?.Dispose();
			t = null;
		}

		[M(MO.NoInlining)]
		public static void Supress()
		{
		}

		/// <summary>
		/// The angle is in degrees. The point is moved into center-relative space, rotated about an
		/// axis through the origin, then moved back.
		/// </summary>
		[M(MO.NoInlining)]
		public static Vector3 Rotate(Vector3 point, Vector3 center, Vector3 axis, float angle)
        {
			if(angle == 0)
			{
				return point;
			}

			Vector3 OP = axis - point;
			Vector3 OA = center - point;
			// The cross product is zero when axis - point and center - point are parallel or
			// either is zero, for example when the point equals the center; the point is then
			// returned unrotated.
			if (Vector3.Cross(OP, OA) == Vector3.Zero)
			{
				return point;
			}

			Matrix4 matrix = default;
			if(center != Vector3.Zero)
			{
				point -= center;
			}

			matrix = Matrix4.CreateFromAxisAngle(axis, angle * ((float)Math.PI / 180f));
			point = Vector3.TransformVector(point, matrix);

			if(center != Vector3.Zero)
			{
				point += center;
			}

			return point;
        }

		/// <summary>
		/// Works on the XZ plane with +X from the center as the reference direction. For center
		/// (0,0), p1 (1,1) and p2 (-1,1), angle1 is 45, p2 is on the same side so it gets +135, and
		/// the result is 90. With p2 (1,-1) the sides differ, giving -45 - 45 = -90.
		/// </summary>
		[M(MO.NoInlining)]
		public static float Angle(float x, float y, float x1, float y1, float x2, float y2)
		{
			float angle1, angle2 = 0;

			Vector3 center = new Vector3(x, 0, y);
			Vector3 one = new Vector3(x + 10, 0, y);
			Vector3 two = new Vector3(x1, 0, y1);
			Vector3 three = new Vector3(x2, 0, y2);

			angle1 = Angle(center, one, two);
			angle2 = ((y2 < y) == (y1 < y) ? Angle(center, one, three) : -Angle(center, one, three)) - angle1;

			if(y1 < y) { angle2 = -angle2; }

			// The difference of two signed angles spans -360..360; it is folded into -180..180.
			return angle2 > 180 ? angle2 - 360 : angle2 < -180 ? angle2 + 360 : angle2;
        }

		/// <summary>
		/// Returns the unsigned angle in degrees, 0 to 180. A zero-length vector makes the
		/// denominator zero and the result NaN.
		/// </summary>
		[M(MO.NoInlining)]
		public static float Angle(Vector3 center, Vector3 one, Vector3 two)
		{
			Vector3 OJ = one - center;
			Vector3 OI = two - center;

			double cos = Vector3.Dot(OJ, OI);
			double m = OI.Length;
			double n = OJ.Length;

			return (float)Math.Acos(cos / (m * n)) * (180f / (float)Math.PI);
		}

		/// <summary>
		/// Reads one pixel in window coordinates with the origin at bottom-left. The R, G, B, A
		/// bytes are combined by BitConverter in the machine's byte order, so on little-endian R is
		/// the low byte. Any exception yields 0.
		/// </summary>
		[M(MO.NoInlining)]
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		[System.Security.SecurityCritical]
		public static uint GetPixel(int x, int y)
		{
			uint result;
			try
			{
				byte[] pixel = new byte[4];
				GL.ReadPixels(x, y, 1, 1, PixelFormat.Rgba, PixelType.UnsignedByte, pixel);
				result = BitConverter.ToUInt32(pixel, 0);
			}
			catch (Exception)
			{
				result = 0;
			}
			return result;
		}

		/// <summary>
		/// Reads the depth-buffer value at one pixel. A failure returns 0, which cannot be told
		/// apart from a real depth of 0.
		/// </summary>
		[M(MO.NoInlining)]
		[System.Security.SecurityCritical]
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		public static float GetDepth(int x, int y)
		{
			float result;
			try
			{
				float[] depth = new float[1];
				GL.ReadPixels(x, y, 1, 1, PixelFormat.DepthComponent, PixelType.Float, depth);
				Supress();
				result = depth[0];
			}
			catch (Exception)
			{
				result = 0;
			}
			return result;
		}

		/// <summary>
		/// Zero is handled before Color2Argb is called and maps to transparent. Otherwise elements
		/// 2, 1 and 0 of the returned bytes become red, green and blue, and element 3 becomes
		/// alpha.
		/// </summary>
		[M(MO.NoInlining)]
		public static Color4 ToColor4(int color)
		{
			if(color == 0)
			{
				return Color4.Transparent;
			}

			var bytes = LanraVia.HelperX.Color2Argb(color);
			return new Color4(bytes[2], bytes[1], bytes[0], bytes[3]);
		}

		[M(MO.NoInlining)]
		public static Vector4 ToVector4(this Color4 color)
		{
			return new Vector4(color.R, color.G, color.B, color.A);
		}

		/// <summary>
		/// Projects point onto the line through inputRayPosition and picks the closer of the two
		/// mirrored candidates. For position (0,0,0), direction (1,0,0) and point (3,4,0), a = 3,
		/// forward (3,0,0) is 4 away and is returned.
		/// </summary>
		[M(MO.NoInlining)]
		public static Vector3 RayPlaneIntersectionPoint(Vector3 point, Vector3 inputRayDirection, Vector3 inputRayPosition)
		{
			float a = Vector3.Dot(inputRayDirection, point - inputRayPosition);
			var forward = inputRayPosition + inputRayDirection * a;
			var backward = inputRayPosition - inputRayDirection * a;

			double forwardDistance = (forward - point).Length;
			double backwardDistance = (backward - point).Length;
			if(forwardDistance < backwardDistance)
				return forward;

			return backward;
		}

		/// <summary>
		/// t = i / o. For plane y = 0, origin (0,5,0) and direction (0,-1,0), i = -5 and o = -1, so
		/// t = 5 and the result is (0,0,0). A negative t is not rejected.
		/// </summary>
		[M(MO.NoInlining)]
		public static Vector3 RayPlaneIntersectionPoint(Vector3 planePoint, Vector3 planeN, Vector3 rayOrigin, Vector3 rayDirection)
		{
			var i = Vector3.Dot(planeN, planePoint - rayOrigin);
			var o = Vector3.Dot(planeN, rayDirection);
		
			// A zero denominator means the direction is parallel to the plane, so the ray's origin is
			// returned.
			return o == 0 ? rayOrigin : rayOrigin + rayDirection * (i / o);
		}
		
		/// <summary>
		/// This is the Möller–Trumbore ray-triangle test, with D as the ray origin and E as its
		/// direction. det below epsilon rejects both parallel rays and triangles wound the other
		/// way. u and v are compared against det so the division happens only once, at the end.
		/// </summary>
		[M(MO.NoInlining)]
		public static bool Intersection(Vector3 A, Vector3 B, Vector3 C, Vector3 D, Vector3 E, out Vector3 I)
		{
			double epsilon = 0.000001;
			I = Vector3.Zero;

			Vector3 edge1 = B - A;
			Vector3 edge2 = C - A;
			Vector3 p = Vector3.Cross(E, edge2);
			float det = Vector3.Dot(edge1, p);
			if(det < epsilon)
			{
				return false;
			}

			Vector3 s = D - A;
			float u = Vector3.Dot(s, p);
			if(!(u >= 0 && u <= det))
			{
				return false;
			}

			Vector3 q = Vector3.Cross(s, edge1);
			float v = Vector3.Dot(E, q);
			if(v < 0 || !(u + v <= det))
			{
				return false;
			}

			// t is not checked for sign, so a hit behind D is reported too.
			float t = Vector3.Dot(edge2, q) / det;
			I = D + t * E;
			return true;
		}

		/// <summary>
		/// Times 20000 intersection tests with DateTime. Swapping A and C reverses the winding,
		/// which makes det -82 instead of 82, so the second call is rejected at the first test.
		/// </summary>
		[M(MO.NoInlining)]
		public static void PerfTest()
		{
			Vector3 A = new Vector3(5, 5, 5);
			Vector3 B = new Vector3(10, 15, 4);
			Vector3 C = new Vector3(15, 5, 3);
			Vector3 D = new Vector3(9, 5, -5);
			Vector3 E = new Vector3(0.1f, 0.1f, 0.8f);

			System.DateTime n = DateTime.Now;

			Vector3 I = Vector3.Zero;
			Vector3 J = Vector3.Zero;

			for(int i = 0; i < 10000; i++)
			{
				Intersection(A, B, C, D, E, out I);
				Intersection(C, B, A, D, E, out J);
			}

			TimeSpan t = DateTime.Now - n;
			var q = t.TotalMilliseconds;
		}

		/// <summary>
		/// The "0,0" format rounds to an integer with at least two digits and group separators, so
		/// 5 gives "05" and 1234.6 gives "1,235" in cultures that use a comma.
		/// </summary>
		[M(MO.NoInlining)]
		public static string ToStringWithBrackets(this Vector3 v)
		{
			return $"[{v.X.ToString("0,0")}, {v.Y.ToString("0,0")}, {v.Z.ToString("0,0")}]";
		}
	}
}
