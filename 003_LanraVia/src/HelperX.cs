/*
 * Static helpers used across the program: reading embedded resources, recognising image formats
 * from their leading bytes, patching PNG resolution data in a byte array, keeping checksum sidecar
 * files, converting between streams and strings, packing ARGB colours, (de)serialising XML, JSON
 * and BSON, clamping and normalising angles, handling bit flags and parsing assembly versions. The
 * only shared state is the resource-name cache, which is filled lazily, and a few colour and date
 * fields computed once, so the methods need no particular call order. Many methods catch failures
 * and return null, default, false or an empty string, so callers must test for those values.
 * Byte-level image code reverses byte order before calling BitConverter, which assumes a
 * little-endian host.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Bson;
using LanraVia.Crypt;
using LanraVia.Localization;
using System.Xml.Serialization;
using System.Text;

namespace LanraVia
{

	public class HelperX
	{

		#region Resourcen

		/// <summary>
		/// Cache of the resource names in the assembly that defines HelperX. The first
		/// FindResourceName call fills it and it is never refreshed, so resources in other
		/// assemblies are never searched through it.
		/// </summary>
		static List<string> _allResourceNames = null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void PrintAllResources(Assembly assembly = null)
		{
			// A null assembly falls back to the assembly that defines HelperX, the same default
			// the resource readers below use.
			if (assembly == null)
				assembly = typeof(HelperX).GetTypeInfo().Assembly;

			foreach (string val in assembly.GetManifestResourceNames())
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string FindResourceName(string name)
		{
			// The first call fills the cache and later calls reuse it.
			if (_allResourceNames == null)
				_allResourceNames = typeof(HelperX).GetTypeInfo().Assembly.GetManifestResourceNames().ToList();

			// Returns the first name, in manifest order, that ContainsCaseInvariant matches
			// against the fragment, or null when no name matches. A short fragment can match
			// several names, and only the first one counts.
			return _allResourceNames.FirstOrDefault(r => r.ContainsCaseInvariant(name));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ReadTextFromResource(string resourcename, Assembly assembly=null)
		{
			try
			{
				if (assembly == null)
					assembly = typeof(HelperX).GetTypeInfo().Assembly;
				// A missing resource gives a null stream, which makes the StreamReader constructor
				// throw. The catch then logs the error, calls PrintAllResources and returns null,
				// so null means either missing or unreadable.
				var stream = assembly.GetManifestResourceStream(resourcename);
				var text = "";
				using (var reader = new System.IO.StreamReader(stream))
				{
					text = reader.ReadToEnd();
				}
				return text;
			}
			catch (Exception ex)
			{
				Debug.WriteLine("ReadTextFromResource: " + ex.Message);
				PrintAllResources(assembly);
				return null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] ReadImageFromResource(string resourcename, Assembly assembly = null)
		{
			try
			{
				if (assembly == null)
					assembly = typeof(HelperX).GetTypeInfo().Assembly;

				// Unlike the text reader, this method detects a missing resource directly and
				// returns null without logging.
				using (var stream = assembly.GetManifestResourceStream(resourcename))
				{
					if (stream == null)
						return null;

					// The buffer is sized from Length and filled with a single Read call, so the
					// stream must support Length.
					var buffer = new byte[stream.Length];
					stream.Read(buffer, 0, buffer.Length);
					return buffer;
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine("ReadImageFromResource: " + ex.Message);
				return null;
			}
		}

		#endregion

		#region Images

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CenterFitImage(float image_w, float image_h, float fitin_w, float fitin_h, out float left, out float top, out float width, out float height)
		{
			// The image is scaled by the smaller of the two ratios so it fits in both directions,
			// and the leftover space is split evenly. Example: a 200x100 image in a 100x100 box
			// gives ratios 0.5 and 1, so ratio 0.5, size 100x50, left 0 and top 25. A zero image_w
			// or image_h gives an infinite ratio.
			float ratioX = fitin_w / image_w;
			float ratioY = fitin_h / image_h;
			float ratio = Math.Min(ratioX, ratioY);

			width = image_w * ratio;
			height = image_h * ratio;

			left = (fitin_w - width) / 2;
			top = (fitin_h - height) / 2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsImage(byte[] bytes)
		{
			// Only JPEG, PNG and BMP signatures count here. IsImageTif and IsSvg are not
			// consulted.
			bool isimage = HelperX.IsImageJpg(bytes) || HelperX.IsImagePng(bytes) || HelperX.IsImageBmp(bytes);
			return isimage;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetPngSize(byte[] bytes, out int width, out int height)
		{
			// The signature check only guarantees six bytes, but bytes 16 to 23 are read, so
			// callers must pass at least the first 24 bytes.
			if (HelperX.IsImagePng(bytes))
			{
				// Bytes 16..19 and 20..23 are stored most significant byte first. Reversing them
				// before BitConverter.ToInt32 gives the right value on a little-endian host.
				width = BitConverter.ToInt32(new byte[] { bytes[19], bytes[18], bytes[17], bytes[16] }, 0);
				height = BitConverter.ToInt32(new byte[] { bytes[23], bytes[22], bytes[21], bytes[20] }, 0);
				return true;
			}
			width = 0;
			height = 0;
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsPngPalette(byte[] bytes)
		{
			if (HelperX.IsImagePng(bytes))
			{
				byte bitsperpixel = bytes[24];
				byte colortype = bytes[25]; // 2:24bit RGB (truecolor), 3:8bit/pixel or less (palette color)
				// Only colour type 3 counts as a palette image. Any other type, or an array that
				// is not PNG, returns false.
				return (colortype == 3);
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static uint GetFileCrc32(string filename)
		{
			// The whole file is read into memory and passed to Crc32 in one call. A missing file
			// throws from File.ReadAllBytes.
			var bytes = File.ReadAllBytes(filename);
			Crc32 crc32 = new Crc32();
			crc32.AddData(bytes);
			return crc32.Crc32Value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool FileHasChangedCrc(string filename)
		{
			// The checksum is kept in a sidecar file next to the data file, written by UpdateCrc
			// as a decimal number. Call UpdateCrc after processing a file so that later checks
			// return false until its content changes.
			var crcfile = filename + ".crc.txt";
			if (!File.Exists(crcfile))
				return true; // kein crc file vorhanden, daher geändert
			if (!uint.TryParse(File.ReadAllText(crcfile), out uint crcValue))
				return true; // crc wert fehlerhaft, daher geändert

			return (HelperX.GetFileCrc32(filename) != crcValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateCrc(string filename)
		{
			// Overwrites any earlier sidecar value with the checksum of the file as it is now.
			File.WriteAllText(filename+ ".crc.txt", HelperX.GetFileCrc32(filename).ToString());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool PngUpdateResolutionDpi(ref byte[] bytes, int newdpi)
		{
			if (HelperX.IsImagePng(bytes))
			{
				// Searches for the four-byte marker. Exactly one match means the existing block
				// can be edited in place. Any other count, none or several, goes to the else
				// branch, which inserts a new block.
				var search_bytes = new byte[] { 0x70, 0x48, 0x59, 0x73 };
				var positions = bytes.PatternAt(search_bytes).ToList();
				if (positions.Count == 1)
				{
					// bestehende Informationen extrahieren
					int pos = positions[0] + 4;
					// Values after the marker: big-endian 32-bit integers at +4 and +8, the unit
					// byte at +12 and a stored checksum at +13.
					int dmx = BitConverter.ToInt32(new byte[] { bytes[pos + 3], bytes[pos + 2], bytes[pos + 1], bytes[pos] }, 0);
					pos = positions[0] + 8;
					int dmy = BitConverter.ToInt32(new byte[] { bytes[pos + 3], bytes[pos + 2], bytes[pos + 1], bytes[pos] }, 0);
					pos = positions[0] + 12;
					byte unit = bytes[pos];

					pos = positions[0] + 13;
					uint oldcrc = BitConverter.ToUInt32(new byte[] { bytes[pos + 3], bytes[pos + 2], bytes[pos + 1], bytes[pos] }, 0);
					var crcdata = new byte[13];
					// The checksum covers 13 bytes starting at the marker itself: the marker plus
					// the nine bytes that follow it.
					Array.Copy(bytes, positions[0], crcdata, 0, 13);

					var crc32 = new Crc32();
					crc32.AddData(crcdata);

					// Only unit 1 is converted. With any other unit, or when both axes already
					// round to newdpi, nothing is written and the method falls through to return
					// false.
					if (unit == 1)
					{
						// Auflösung 1/1000 Meter in dpi umrechnen (1 / (1000 * 0.0254)
						int dpix = (int)Math.Round(dmx * 0.025403546f, 0);
						int dpiy = (int)Math.Round(dmy * 0.025403546f, 0);

						// dpi schon korrekt?
						if (dpix != newdpi || dpiy != newdpi)
						{
							// Example: newdpi 300 gives (int)(300 / 0.025403546) = 11809, while a
							// stored 3780 reads back as Round(96.03) = 96. The same value is
							// written to both axes, most significant byte first on a little-endian
							// host.
							var dpibytes = BitConverter.GetBytes((int)(newdpi / 0.025403546f));

							pos = positions[0] + 4;
							bytes[pos + 3] = dpibytes[0];
							bytes[pos + 2] = dpibytes[1];
							bytes[pos + 1] = dpibytes[2];
							bytes[pos] = dpibytes[3];

							pos = positions[0] + 8;
							bytes[pos + 3] = dpibytes[0];
							bytes[pos + 2] = dpibytes[1];
							bytes[pos + 1] = dpibytes[2];
							bytes[pos] = dpibytes[3];

							// After patching, the checksum is recomputed over the same 13 bytes
							// and written back at +13, so the block stays consistent with its new
							// data.
							crcdata = new byte[13];
							Array.Copy(bytes, positions[0], crcdata, 0, 13);

							var crc32a = new Crc32();
							crc32a.AddData(crcdata);

							var crcdata_bytes = BitConverter.GetBytes(crc32a.Crc32Value);
							pos = positions[0] + 13;
							bytes[pos + 3] = crcdata_bytes[0];
							bytes[pos + 2] = crcdata_bytes[1];
							bytes[pos + 1] = crcdata_bytes[2];
							bytes[pos] = crcdata_bytes[3];

							return true;
						}
					}
				}
				else
				{
					// A 21-byte template that holds the same four-byte marker at offsets 4 to 7
					// and a unit byte of 1 at offset 16. That is +12 from the marker, matching the
					// layout read above.
					search_bytes = new byte[] 
					{
						0, 0, 0, 9, 112, 72, 89, 115, 
						0, 0, 0, 0, 0, 0, 0, 0,
						1, 0, 0, 0, 0
					};
					var dpibytes = BitConverter.GetBytes((int)(newdpi / 0.025403546f));

					// Offsets 8 and 12 in the template are +4 and +8 from the marker. Both receive
					// the converted dpi, most significant byte first.
					int posx = 8;
					int posy = 12;
					search_bytes[posx + 3] = dpibytes[0];
					search_bytes[posx + 2] = dpibytes[1];
					search_bytes[posx + 1] = dpibytes[2];
					search_bytes[posx] = dpibytes[3];
					search_bytes[posy + 3] = dpibytes[0];
					search_bytes[posy + 2] = dpibytes[1];
					search_bytes[posy + 1] = dpibytes[2];
					search_bytes[posy] = dpibytes[3];

					var crcdata = new byte[13];
					// The checksum covers template bytes 4 to 16, the same 13-byte span as in the
					// in-place branch, and is stored at bytes 17 to 20.
					Array.Copy(search_bytes, 4, crcdata, 0, 13);

					var crc32 = new Crc32();
					crc32.AddData(crcdata);

					var crc32_bytes = BitConverter.GetBytes(crc32.Crc32Value);
					int posc=17;
					search_bytes[posc+3] = crc32_bytes[0];
					search_bytes[posc+2] = crc32_bytes[1];
					search_bytes[posc+1] = crc32_bytes[2];
					search_bytes[posc] = crc32_bytes[3];

					// The block is inserted at the fixed offset 33 by copying into a new array 21
					// bytes longer than the input. The ref parameter is then replaced, so callers
					// still holding the old array keep the unpatched data. An input shorter than
					// 33 bytes makes the copy throw.
					int insertpos = 33;
					int destaftersize = (int)bytes.Length - insertpos;
					var global_bytes = new byte[insertpos + search_bytes.Length + destaftersize];
					Array.Copy(bytes, 0, global_bytes, 0, insertpos);
					Array.Copy(search_bytes, 0, global_bytes, insertpos, search_bytes.Length);
					Array.Copy(bytes, insertpos, global_bytes, insertpos + search_bytes.Length, destaftersize);
					bytes = global_bytes;
					return true;
				}
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsImagePng(byte[] bytes)
		{
			// Only the first four bytes are compared, although at least six bytes are required.
			if (bytes != null && bytes.Length > 5
				&& bytes[0] == 0x89 // png signature http://www.libpng.org/pub/png/book/chapter08.html#png.ch08.div.1
				&& bytes[1] == 0x50 // 0x50 0x4E 0x47 = PNG
				&& bytes[2] == 0x4E
				&& bytes[3] == 0x47)
				return true;
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsImageTif(byte[] bytes)
		{
			if (bytes == null)
				return false;

			// Accepts either of two four-byte signatures. && binds tighter than ||, so each group
			// of four comparisons is one alternative, and the outer parentheses make the length
			// test apply to both.
			if (bytes.Length > 5
				&& (bytes[0] == 0x49
				&& bytes[1] == 0x49
				&& bytes[2] == 0x2A
				&& bytes[3] == 0x00
				|| bytes[0]==0x4D 
				&& bytes[1]==0x4D
				&& bytes[2]==0x00
				&& bytes[3]==0x2A)
				)
				return true;
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsImageBmp(byte[] bytes)
		{
			// Only the first two bytes are compared, and the length test requires at least 16
			// bytes.
			if (bytes != null && bytes.Length > 15
				&& bytes[0] == 0x42 // B
				&& bytes[1] == 0x4D)
				return true;
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsSvg(byte[] bytes)
		{
			if (bytes == null)
				return false;

			// Detection rests on the text that ToStringByteArray(10) produces from the array,
			// searched for "<svg" with ContainsCaseInvariant.
			return bytes.ToStringByteArray(10).ContainsCaseInvariant("<svg");
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsImageJpg(byte[] bytes)
		{
			if (bytes == null)
				return false;

			int l = bytes.Length;
			// Requires the start marker at the beginning and the end marker as the last two bytes.
			// Data with any bytes after the end marker is not recognised.
			if (l > 5
				&& bytes[0] == 0xFF // FF D8 = SOI (Start of Image)
				&& bytes[1] == 0xD8
				&& bytes[l - 2] == 0xFF
				&& bytes[l - 1] == 0xD9)
				return true;
			return false;
		}
		#endregion

		#region Streams
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CopyStringStream(string utf8string, Stream writestream)
		{
			try
			{
				// A new UTF8Encoding emits no byte-order mark from GetBytes. The bytes are written
				// at the current position of writestream, and writestream is neither rewound nor
				// disposed.
				using (var memstream = new MemoryStream(new UTF8Encoding().GetBytes(utf8string)))
				{
					memstream.CopyTo(writestream);
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string CopyStringStream(Stream sourcestream)
		{
			try
			{
				using (var memstream = new MemoryStream())
				{
					// Copies from the current position of sourcestream to its end and leaves
					// sourcestream open. GetString does not strip a leading UTF-8 byte-order mark,
					// so one would become the first character.
					sourcestream.CopyTo(memstream);

					return new UTF8Encoding().GetString(memstream.ToArray(), 0, (int)memstream.Length);
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ReadStringStream(Stream stream)
		{
			try
			{
				// StreamReader detects a byte-order mark and disposes the given stream when done.
				// Any read error is swallowed and returned as an empty string, which looks the
				// same as an empty stream.
				using (var reader = new StreamReader(stream))
				{
					return reader.ReadToEnd();
				}
			}
			catch (Exception) { }
			return string.Empty;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IEnumerable<string> ReadLinesStream(Stream stream)
		{
			// This is an iterator: nothing is read until enumeration starts. The reader, and with
			// it the stream, is disposed when enumeration ends or the enumerator is disposed, so
			// the stream must stay usable until then.
			using (var reader = new StreamReader(stream))	
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					yield return line;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] CopyStreamToByteArray(Stream sourcestream)
		{
			try
			{
				using (var memstream = new MemoryStream())
				{
					// Copies from the current position and does not dispose the source.
					sourcestream.CopyTo(memstream);
					return memstream.ToArray();
				}
			}
			catch (Exception)
			{
				throw;
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Argb2Color(int a, int r, int g, int b)
		{
			// Each component is masked to 8 bits before shifting, so out-of-range inputs wrap
			// instead of spilling into neighbouring bytes. An alpha of 128 or more sets the sign
			// bit: Rgb2Color(255, 255, 255) is 0xFFFFFFFF, which is -1.
			return (
				(a & 0xFF) << 24 |
				(r & 0xFF) << 16 |
				(g & 0xFF) << 8 |
				(b & 0xFF) << 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Rgb2Color(int r, int g, int b)
		{
			// Alpha is fixed at fully opaque.
			var a = 255;
			return (
				(a & 0xFF) << 24 |
				(r & 0xFF) << 16 |
				(g & 0xFF) << 8 |
				(b & 0xFF) << 0);
		}

		/// <summary>
		/// Each colour field is computed once during static initialisation, and the property only
		/// returns it.
		/// </summary>
		public static int ColorWhite { [MethodImpl(MethodImplOptions.NoInlining)] get { return colorWhite; } }
        static readonly int colorWhite = Rgb2Color(255, 255, 255);

		public static int ColorBlack { [MethodImpl(MethodImplOptions.NoInlining)] get { return colorBlack; } }
        static readonly int colorBlack = Rgb2Color(0, 0, 0);

		public static int ColorGrey { [MethodImpl(MethodImplOptions.NoInlining)] get { return colorGrey; } }
        static readonly int colorGrey = Rgb2Color(100, 100, 100);

		public static int ColorDarkGrey { [MethodImpl(MethodImplOptions.NoInlining)] get { return colorDarkGrey; } }
        static readonly int colorDarkGrey = Rgb2Color(30, 30, 30);

		public static int ColorBlue { [MethodImpl(MethodImplOptions.NoInlining)] get { return colorBlue; } }
        static readonly int colorBlue = Rgb2Color(0, 0, 255);

		public static int ColorGreen { [MethodImpl(MethodImplOptions.NoInlining)] get { return colorGreen; } }
        static readonly int colorGreen = Rgb2Color(0, 255, 0);

		public static int ColorLightBlue { [MethodImpl(MethodImplOptions.NoInlining)] get { return colorLightBlue; } }
        static readonly int colorLightBlue = Rgb2Color(100, 100, 255);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Argb2Color(double a, double r, double g, double b)
		{
			// Components between 0 and 1 are scaled to 0..255 and truncated, so 0.5 becomes 127.
			// Values above 1 wrap through the mask: 1.2 gives 306 and then 50.
			return Argb2Color((int)(a * 255), (int)(r * 255), (int)(g * 255), (int)(b * 255));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Hsb2Color(float hue, float saturation, float brightness, float alpha = 1.0f)
		{
			float r = 0, g = 0, b = 0;
			// Without saturation the colour is a grey whose level is the brightness.
			if (saturation <= 0)
				r = g = b = brightness; // Achromatic (grey)
			else
			{
				// Hue is in degrees, and i picks one of six 60-degree sectors. Example: hue 90,
				// saturation 1, brightness 1 gives h 1.5, i 1, f 0.5, p 0, q 0.5, t 0.5, hence r
				// 0.5, g 1, b 0, which becomes 127, 255, 0. A hue of 360 or below 0 matches no
				// case and leaves r, g and b at 0.
				var h = hue / 60; // sector 0 to 5
				var i = (int)Math.Floor(h);
				float f = h - i; // fractional part of h
				float p = brightness * (1 - saturation);
				float q = brightness * (1 - saturation * f);
				float t = brightness * (1 - saturation * (1 - f));
				switch (i)
				{
					case 0:
						r = brightness;
						g = t;
						b = p;
						break;
					case 1:
						r = q;
						g = brightness;
						b = p;
						break;
					case 2:
						r = p;
						g = brightness;
						b = t;
						break;
					case 3:
						r = p;
						g = q;
						b = brightness;
						break;
					case 4:
						r = t;
						g = p;
						b = brightness;
						break;
					case 5:
						r = brightness;
						g = p;
						b = q;
						break;
				}
			}
			return Argb2Color(alpha, r, g, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ApplyAlpha2Color(int color, double alpha)
		{
			// On a little-endian host Color2Argb returns blue, green, red, alpha, hence the
			// reversed indices. The new alpha is inverted: alpha 0.25 gives (int)(0.75 * 255) =
			// 191. The colour's own alpha is discarded.
			var argb = Color2Argb(color);
			return Argb2Color((int)((1 - alpha) * 255), argb[2], argb[1], argb[0]);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] Color2Argb(int color)
		{
			var argb = BitConverter.GetBytes(color); // b g r a
			return argb;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static float[] Color2FloatRGBA(int color)
		{
			var argb = BitConverter.GetBytes(color); // b g r a
			// Reorders the bytes to red, green, blue, alpha and scales each to the range 0..1.
			return new float[] { argb[2] / 255.0f, argb[1] / 255.0f, argb[0] / 255.0f, argb[3] / 255.0f };//r g b a
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte Color2Alpha(int color)
		{
			var argb = BitConverter.GetBytes(color); // b g r a
			return argb[3];
		}
		#endregion

		#region List
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsListNotEmpty<T>(IEnumerable<T> list)
		{
			// For inputs that are not collections, Count() walks the whole sequence. A null list
			// is treated as empty.
			return list != null && list.Count() > 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsListEmpty<T>(IEnumerable<T> list)
		{
			return list == null || list.Count() == 0;
		}
		#endregion

		#region threads
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool CheckCancelRequested(CancellationToken canceltoken, string source)
		{
			if (canceltoken.IsCancellationRequested)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Formats the managed thread id in square brackets, for example "[7]".
		/// </summary>
		public static string CurrentThreadId { [MethodImpl(MethodImplOptions.NoInlining)] get { return "[" + Thread.CurrentThread.ManagedThreadId.ToString() + "]"; } }
		#endregion

		#region Array

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double ArrayGetClosest(List<double> array_of_values, double d)
		{
			// Expects the list sorted in ascending order and stops at the first value above d.
			// Example: [1, 3, 7] with d 4 stops at 7, with dlower 1 and dupper 3, and returns 3.
			// On a tie the upper value wins. A d below every value returns the first value, a d
			// above every value returns the last, and an empty list makes Last() throw.
			for (int i = 0; i <= array_of_values.Count - 1; i++)
			{
				if (d == array_of_values[i])
				{
					return d;
				}

				if (array_of_values[i] > d) // kleiner übergehen / größeren nehmen
				{
					if (i == 0) // #0007: z index 0 ist der kleinste z-wert und er ist bereits größer d, daher z index 0 zurückgeben
					{
						return array_of_values[0];
					}
					double dlower = d - array_of_values[i - 1];
					double dupper = array_of_values[i] - d;
					if (dlower < dupper)
					{
						return array_of_values[i - 1];
					}
					return array_of_values[i];
				}
			}
			return array_of_values.Last();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double ArrayGetClosestWithFraction(List<double> array_of_values, double d, out double fraction)
		{
			// fraction stays 0 for an exact match, for a d below the first value and for a d
			// beyond the last.
			fraction = 0.0;
			for (int i = 0; i <= array_of_values.Count - 1; i++)
			{
				if (d == array_of_values[i])
				{
					return d;
				}

				if (array_of_values[i] > d) // kleiner übergehen / größeren nehmen
				{
					if (i == 0) // #0007: z index 0 ist der kleinste z-wert und er ist bereits größer d, daher z index 0 zurückgeben
					{
						return array_of_values[0];
					}
					double dlower = d - array_of_values[i - 1];
					double dupper = array_of_values[i] - d;
					if (dlower < dupper)
					{
						// Example with neighbours 3 and 7: d 4 gives 0.5 - 1/4 = 0.25 and returns
						// 3. d 6 takes the next branch, gives 0.5 + 1/4 = 0.75 and returns 7. The
						// midpoint d 5 gives 1.0.
						fraction = 0.5 - dlower / (array_of_values[i] - array_of_values[i - 1]);
						return array_of_values[i - 1];
					}
					fraction = 0.5 + dupper / (array_of_values[i] - array_of_values[i - 1]);
					return array_of_values[i];
				}
			}
			return array_of_values.Last();
		}
		#endregion

		#region string
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string HtmlLink(string link, string name = null, bool always = false)
		{
			// The cases are checked in order: any "@" makes a mailto link, an "http" prefix (so
			// also https) opens in a new target, a "file" prefix or always gives a plain link, and
			// anything else returns null. name defaults to the link text.
			if (name == null)
				name = link;

			if (link.Contains("@"))
			{
				return $"<a href='mailto:{link}'>{name}</a>";
			}
			else if (link.StartsWith("http", StringComparison.CurrentCultureIgnoreCase))
			{
				return $"<a href='{link}' target='_blank'>{name}</a>";
			}
			else if (always || link.StartsWith("file", StringComparison.CurrentCultureIgnoreCase)) // ohne link-prefix funktioniert webview von xamarin nicht
			{
				return $"<a href='{link}'>{name}</a>";
			}
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool ReplaceLinkHtml(ref string info, string start)
		{
			// Only the first occurrence of start is handled. The link begins right after start and
			// runs to the next comma, space, CR or LF, or to the end of the text. The first
			// character tested is two past its start. Example: "see: abc def" with start "see: "
			// gives startpos 5, endpos 8 and the result "see: <a href='abc'>abc</a> def".
			int startpos = info.IndexOf(start);
			if (startpos == -1)
				return false;

			startpos = startpos + start.Length;
			int endpos = startpos + 1;
			do
			{
				endpos++;
			} while (endpos < info.Length && info[endpos] != ',' && info[endpos] != ' ' && info[endpos] != '\n' && info[endpos] != '\r');

			var link = HtmlLink(info.Substring(startpos, endpos - startpos), null, true);

			var prefix = info.Substring(0, startpos);
			var postfix = (endpos < info.Length) ? info.Substring(endpos) : "";

			info = prefix + link + postfix;
			return true;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddToString(ref string text, string seperator, string addtext)
		{
			// An empty addtext leaves text unchanged. A text that is null, empty or only
			// whitespace is replaced rather than joined, so no leading separator appears.
			if (string.IsNullOrEmpty(addtext))
				return;

			if (string.IsNullOrWhiteSpace(text))
				text = addtext;
			else
				text = text + seperator + addtext;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddLine(ref string text, string addtext)
		{
			AddToString(ref text, Environment.NewLine, addtext);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string Filter_09(string value)
		{
			// Keeps only the characters in allowedchars and drops the rest. A null value throws in
			// the foreach.
			const string allowedchars = "0123456789";
			string result = "";
			foreach (char c in value)
				if (allowedchars.IndexOf(c) >= 0)
					result = result + c;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string Filter_digit(string value)
		{
			// Signs and dots are kept wherever they occur, so the result need not be a valid
			// number: "a-1.2+3" becomes "-1.2+3".
			const string allowedchars = "-+0123456789.";
			string result = "";
			foreach (char c in value)
				if (allowedchars.IndexOf(c) >= 0)
					result = result + c;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string Filter_digitcomma(string value)
		{
			// Same as Filter_digit, but commas are kept too.
			const string allowedchars = "-+0123456789.,";
			string result = "";
			foreach (char c in value)
				if (allowedchars.IndexOf(c) >= 0)
					result = result + c;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string FilterDoublettes(string value, string single)
		{
			// The loop repeats because one pass can leave a new pair: "aaaa" with single "a"
			// becomes "aa" and then "a". An empty single makes Replace throw, since the empty
			// pattern is always found.
			string pattern = single + single;
			while (value.Contains(pattern))
				value = value.Replace(pattern, single);
			return value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string Filter_09azAZ(string value, bool allow_blank = false, bool allow_plus = false)
		{
			// Null or empty input returns an empty string before any filtering.
			if (string.IsNullOrEmpty(value))
				return String.Empty;

			const string allowedchars = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
			string allowed = allowedchars;
			if (allow_blank)
				allowed += " ";
			// allow_plus adds umlauts, the hyphen and a space, so blanks pass even when
			// allow_blank is false.
			if (allow_plus)
				allowed += " ABCDEFGHIJKLMNOPQRSTUVWXYZÄÖÜ abcdefghijklmnopqrstuvwxyzäöü0123456789-";
			string result = "";
			foreach (char c in value)
				if (allowed.IndexOf(c) >= 0)
					result = result + c;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string Filter_09azAZ_replace(string value, string replace)
		{
			// Each disallowed character is replaced by the whole replace string, so the result can
			// be longer or shorter than the input.
			const string allowedchars = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
			string result = "";
			foreach (char c in value)
			{
				if (allowedchars.IndexOf(c) >= 0)
					result = result + c;
				else
					result = result + replace;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string StringAZ_09(string s, bool allow_blank = false)
		{
			if (string.IsNullOrEmpty(s))
				return string.Empty;

			string sc = "";

			string allowed = "abcdefghijklmnopqrstuvwxyzäöü0123456789";
			if (allow_blank)
				allowed += " ";

			// All spaces are removed and the text is lower-cased with the current culture before
			// filtering. Upper-case letters, umlauts included, therefore survive as lower case.
			foreach (char c in s.Replace(" ", "").ToLower().ToCharArray())
			{
				if (allowed.Contains(c.ToString()))
					sc += c.ToString();
			}
			return sc;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string NowToString()
		{
			// Local time to the second, in the same format DateToString uses by default.
			return DateTime.Now.ToString("yyyyMMdd_HHmmss");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ProperFilename(string filename)
		{
			// Drops every character the platform reports as invalid in file names, including its
			// directory separator, so a full path collapses into a single name.
			var illegal = System.IO.Path.GetInvalidFileNameChars();

			string value = "";
			foreach (char c in filename)
				if (!illegal.Contains(c))
					value += c;
			return value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetHash8(string text)
		{
			// The result is the byte sum of the UTF-8 text added to a fixed seed, so strings with
			// the same bytes in any order give the same value. Example: "A" (byte 65) gives
			// 123456854, hex "75bcd56", padded to "075bcd56".
			int hash = 123456789;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(text))
			{
				hash += (int)(b);
			}
			var hashs = hash.ToString("x");
			if (hashs.Length < 8)
				hashs = new string('0', 8 - hashs.Length) + hashs;

			return hashs;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string TruncMaxLines(string value, int maxlines)
		{
			if (string.IsNullOrEmpty(value))
				return string.Empty;

			// "\r\n" comes before "\n" in the separator list, so a CRLF is taken as one separator
			// and produces no extra empty line. Lines are joined back with Environment.NewLine.
			var lines = value.Split(new string[] { "<br>", "\r\n", "\n" }, StringSplitOptions.None).Take(maxlines).ToArray();

			return string.Join(Environment.NewLine, lines);
		}

		/// <summary>
		/// Remove HTML from string with Regex.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string RemoveHtmlTags(string value)
		{
			if (value != null)
			{
				// Line-breaking tags become newlines first so the line structure survives. The
				// comparison is case-sensitive, so "<BR>" is simply removed. The lazy pattern then
				// strips every remaining tag, including tags that span lines.
				value = value.Replace("<br>", "\n").Replace("<p>", "\n").Replace("<li>", "\n");
				value = Regex.Replace(value, @"<(.|\n)*?>", string.Empty);
			}
			return value;
		}
		#endregion

		#region .Net Xml Deserialization
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T DeserialiseXmlString<T>(string xml, out Exception exception)
		{
			try
			{
				// On success exception is null. On failure it holds the caught exception and the
				// result is default(T).
				exception = null;
				using (var stream = new MemoryStream(new UTF8Encoding().GetBytes(xml)))
				{
					var serializer = new XmlSerializer(typeof(T));
					return (T)serializer.Deserialize(stream);
				}
			}
			catch (Exception ex)
			{
				exception = ex;
				return default(T);
			}
		}
		#endregion

		#region .Net to Xml
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string SerialiseXmlString<T>(T data, out Exception exception)
		{
			try
			{
				exception = null;
				using (var stream = new MemoryStream())
				{
					var serializer = new XmlSerializer(typeof(T));
					serializer.Serialize(stream, data);
					// The whole buffer is decoded, so any bytes before the first '<' stay in the
					// result. The overload below removes them.
					return new UTF8Encoding().GetString(stream.ToArray(), 0, (int)stream.Length);
				}
			}
			catch (Exception ex)
			{
				exception = ex;
				return "";
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string SerialiseXmlString<T>(T data, XmlSerializerNamespaces namespaces = null)
		{
			try
			{
				using (var stream = new MemoryStream())
				{
					var serializer = new XmlSerializer(typeof(T));

					if (namespaces == null)
						serializer.Serialize(stream, data);
					else
						serializer.Serialize(stream, data, namespaces);

					var bytes = stream.ToArray();
					// Skips every byte before the first '<', such as a byte-order mark. If there
					// is no '<', pos is -1, GetString throws, and the catch rethrows.
					int pos = Array.IndexOf(bytes, (byte)60);
					return new UTF8Encoding().GetString(bytes, pos, (int)stream.Length - pos);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		#endregion

		#region Json .Net to Bson
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] SerialiseJsonBinary<T>(T original_object)
		{
			try
			{
				using (var stream = new MemoryStream())
				{
					using (BsonWriter writer = new BsonWriter(stream))
					{
						JsonSerializer serializer = new JsonSerializer();
						// Only writable properties without SQLite.IgnoreAttribute are written,
						// through the resolver below. Any failure returns null.
						serializer.ContractResolver = new SkipReadonlyPropertiesResolver();
						serializer.Serialize(writer, original_object);
						return stream.ToArray();
					}
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		public class SafeDateTimeConvertor : DateTimeConverterBase
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				// Parses with the current culture. Text that does not parse keeps existingValue
				// instead of failing the whole deserialisation.
				if (DateTime.TryParse(reader.Value.ToString(), out DateTime datevalue))
				{
					return datevalue;
				}
				else
				{
					return existingValue;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				// Writes local date and time to the second, without fractional seconds or
				// time-zone information.
				writer.WriteValue(((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss"));
			}
		}

		class SkipReadonlyPropertiesResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
			{
				var properties = base.CreateProperties(type, memberSerialization);

				// Collects the names of runtime properties that have a setter and no
				// SQLite.IgnoreAttribute, inherited attributes included. Contract members whose
				// PropertyName is not among them, public fields for example, are dropped.
				var usethisprops = type.GetRuntimeProperties().Where(p => p.CanWrite && !p.IsDefined(typeof(SQLite.IgnoreAttribute), true)).Select(p => p.Name).ToList();

				return properties.Where(p => usethisprops.Contains(p.PropertyName)).ToList();
			}
		}
		#endregion

		#region .Net to Json

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T DeserialiseJsonBinary<T>(byte[] bytes)
		{
			try
			{
				// A null array returns default(T) without creating a reader.
				if (bytes == null)
					return default(T);

				using (var stream = new MemoryStream(bytes))
				{
					using (BsonReader reader = new BsonReader(stream))
					{
						var serializer = new JsonSerializer();
						// Uses a default serializer without the read-only filter, so members
						// missing from the data keep the defaults of the new object.
						return serializer.Deserialize<T>(reader);
					}
				}
			}
			catch (Exception)
			{
				return default(T);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T DeserialiseJsonString<T>(string json, bool ignoredatetimeparsingerrors = false)
		{
			try
			{
				// Input without both braces returns default(T). A null json throws here and the
				// catch returns default(T) as well.
				if (!json.Contains("{") || !json.Contains("}"))
					return default(T);

				// remove invalid json crop at end
				int p1 = json.LastIndexOf('}');
				int p2 = json.LastIndexOf(']');
				// Text after the last closing brace or bracket is cut off: {"a":1}xyz becomes
				// {"a":1}. Because the larger of the two positions decides, a trailing array is
				// kept too.
				int p = Math.Max(p1, p2);
				if (p<json.Length-1)
					json = json.Substring(0, p+1);

				JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
				jsonSerializerSettings.TypeNameHandling = TypeNameHandling.Auto;
				jsonSerializerSettings.NullValueHandling = NullValueHandling.Ignore;
				// With the flag set, only SafeDateTimeConvertor is passed, so the type-name and
				// null-value settings above do not apply on that path.
				return ignoredatetimeparsingerrors  ? JsonConvert.DeserializeObject<T>(json, new SafeDateTimeConvertor()): JsonConvert.DeserializeObject<T>(json, jsonSerializerSettings); // ignore parsing error for bad formatted dates
			}
			catch (Exception)
			{
				return default(T);
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object DeserialiseJsonString(string json, Type type, bool ignoredatetimeparsingerrors = false)
		{
			try
			{
				// Same steps as the generic overload, but with a runtime Type, and null as the
				// failure value.
				if (!json.Contains("{") || !json.Contains("}"))
					return null;

				// remove invalid json crop at end
				int p1 = json.LastIndexOf('}');
				int p2 = json.LastIndexOf(']');
				int p = Math.Max(p1, p2);
				if (p < json.Length - 1)
					json = json.Substring(0, p + 1);

				JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
				jsonSerializerSettings.TypeNameHandling = TypeNameHandling.Auto;
				jsonSerializerSettings.NullValueHandling = NullValueHandling.Ignore;
				return ignoredatetimeparsingerrors ? JsonConvert.DeserializeObject(json, type, new SafeDateTimeConvertor()) : JsonConvert.DeserializeObject(json, type, jsonSerializerSettings); // ignore parsing error for bad formatted dates
			}
			catch (Exception)
			{
				return null;
			}
		}
		#endregion

		#region .Net to Json

		/// <summary>
		/// Serialize a .Net object to Json
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string SerialiseJsonStringFull<T>(T data)
		{
			// Includes members that hold default values and uses no read-only filter.
			return SerialiseJsonString<T>(data, false, Formatting.Indented, DefaultValueHandling.Include);
		}

		/// <summary>
		/// Serialize a .Net object to Json
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string SerialiseJsonString<T>(T data, bool skipreadonlyproperties = false, Formatting format = Formatting.Indented, DefaultValueHandling defaultvaluehandling = DefaultValueHandling.Ignore)
		{
			try
			{
				JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
				jsonSerializerSettings.TypeNameHandling = TypeNameHandling.Auto;
				// Reference loops are skipped instead of throwing. By default, members that hold
				// default values are left out.
				jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
				jsonSerializerSettings.DefaultValueHandling = defaultvaluehandling;
				// A null resolver leaves Json.NET's default resolver in place.
				jsonSerializerSettings.ContractResolver = skipreadonlyproperties? new SkipReadonlyPropertiesResolver() : null;

				return JsonConvert.SerializeObject(data, format, jsonSerializerSettings);
			}
			catch (Exception)
			{
				// Any serialisation error is reported as an empty string.
				return string.Empty;
			}
		}
		#endregion

		#region math
		/// <summary>
		/// Clips a double without ref!
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double ClipD(double n, double minValue, double maxValue)
		{
			// Max is applied before Min, so when minValue exceeds maxValue the result is maxValue:
			// n 5, min 10, max 3 gives 3.
			return Math.Min(Math.Max(n, minValue), maxValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Clip(ref double n, double minValue, double maxValue)
		{
			// Same rule as ClipD, applied to the variable in place.
			n = Math.Min(Math.Max(n, minValue), maxValue);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Clip(ref float n, float minValue, float maxValue)
		{
			n = Math.Min(Math.Max(n, minValue), maxValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Clip(ref int n, int minValue, int maxValue)
		{
			n = Math.Min(Math.Max(n, minValue), maxValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int MinIfNotNull(int v1, int v2)
		{
			// Zero counts as "no value": (0, 5) gives 5, (3, 5) gives 3 and (0, 0) gives 0.
			// Negative values are compared normally.
			if (v1 == 0)
				return v2;
			if (v2 == 0)
				return v1;
			return Math.Min(v1, v2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double MinIfNotNull(double v1, double v2)
		{
			if (v1 == 0)
				return v2;
			if (v2 == 0)
				return v1;
			return Math.Min(v1, v2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsOdd(int value) // http://stackoverflow.com/questions/4321351/how-to-determine-whether-a-number-is-odd-or-even
		{
			// Also correct for negative values: in C# -3 % 2 is -1, which is not 0.
			return value % 2 != 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsEven(int value) // http://stackoverflow.com/questions/4321351/how-to-determine-whether-a-number-is-odd-or-even
		{
			return value % 2 == 0;
		}

		/// <summary>
		/// checks if it is an even number, with 4 digits precision
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsEven(double value, int digits = 4)
		{
			// Rounding first absorbs tiny errors: 4.00001 rounds to 4 and counts as even. A value
			// such as 2.5 is neither even nor odd.
			return Math.Round(value, digits) % 2 == 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsOdd(double value, int digits = 4)
		{
			// Abs is needed because the remainder keeps the sign of the dividend: -3 % 2 is -1.
			return Math.Abs(Math.Round(value, digits) % 2) == 1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double Delta(double v1, double v2)
		{
			return Math.Abs(v1 - v2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsBetween(int x, int xu, int xo)
		{
			// The bounds may come in either order, and both ends are inclusive.
			if (xu > xo)
				return x >= xo && x <= xu;
			else
				return x >= xu && x <= xo;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsBetween(double x, double xu, double xo)
		{
			if (xu > xo)
				return x >= xo && x <= xu;
			else
				return x >= xu && x <= xo;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Fix360(ref double d)
		{
			// The result lies in [-360, 360): 725 becomes 5 and -400 becomes -40. NaN and values
			// beyond ±1000 become 0, which also bounds the loops.
			if (double.IsNaN(d) || d <-1000 || d > 1000) // NaN validieren und 0° wählen
				d = 0;
			while (d >= 360)
				d -= 360;
			while (d < -360)
				d += 360;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Fix180(ref double d)
		{
			// The result lies in [-180, 180]: 190 becomes -170, 540 becomes 180, and both 180 and
			// -180 stay as they are.
			if (double.IsNaN(d) || d < -1000 || d > 1000) // NaN validieren und 0° wählen
				d = 0;
			while (d > 180)
				d -= 360;
			while (d < -180)
				d += 360;
		}
		#endregion

		#region Date / Time

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double GetCurrentTimeZoneOffsetHours()
		{
			TimeZoneInfo localZone = TimeZoneInfo.Local;
			// The offset for the current moment, so it includes any daylight-saving shift in
			// effect now.
			TimeSpan currentOffset = localZone.GetUtcOffset(DateTime.Now);
			return currentOffset.TotalHours;
		}
		#endregion

		#region Debugging
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string CreateExeptionMessage(Exception ex, bool incl_stacktrace = true, string title = null)
		{
			// Only one level of inner exception is reported. The time is local time at the moment
			// of formatting, not when the exception occurred.
			if (ex == null)
				return string.Empty;

			var sb = new System.Text.StringBuilder();

			if (!string.IsNullOrEmpty(title))
				sb.AppendLine("ExceptionTitle: " + title);
			sb.AppendLine("Time: " + DateTime.Now.ToString());
			sb.AppendLine("Type: " + ex.GetType().ToString());
			if (ex.Message != null)
				sb.AppendLine("Message: " + ex.Message);
			if (ex.InnerException != null)
			{
				sb.AppendLine("InnerException: " + ex.InnerException.GetType().ToString());
				sb.AppendLine("InnerMessage: " + ex.InnerException.Message);
			}
			if (incl_stacktrace)
				sb.AppendLine("StackTrace: " + ex.StackTrace);

			return sb.ToString();
		}

		#endregion

		#region Date/time
		/// <summary>
		/// Reference date for the OA conversions below.
		/// </summary>
		static DateTime OADateBase = new DateTime(1899, 12, 30);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime FromOADate(double oadate)
		{
			// Whole days plus a fraction for the time of day: 1.5 gives the base plus one day and
			// twelve hours. Negative values fall before the base.
			return OADateBase.AddDays(oadate);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double ToOADate(DateTime date)
		{
			// Inverse of FromOADate. The date's Kind is not considered.
			return (date - OADateBase).TotalDays;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string TodayToString()
		{
			return DateTime.Now.ToString("yyyy-MM-dd");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DateToString(DateTime _date, bool justdate = false)
		{
			if (justdate)
				return _date.ToString("yyyy-MM-dd");
			// Without justdate, the format matches NowToString.
			return _date.ToString("yyyyMMdd_HHmmss");
		}
		#endregion

		#region Flags
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int FlagClear(int v, int flag)
		{
			// The OR first makes sure the XOR can only clear bits. Example: v 1010, flag 0010
			// becomes 1010 and then 1000. Bits of flag that were clear in v stay clear.
			v = v | flag;
			v = v ^ flag;
			return v;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void FlagClear(ref int v, int flag)
		{
			v = v | flag;
			v = v ^ flag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void FlagSet(ref int v, int flag)
		{
			v = v | flag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void FlagSet(ref long v, long flag)
		{
			v = v | flag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void FlagSet(ref int v, int flag, bool setflag)
		{
			// With setflag false, the same OR-then-XOR step clears the bits instead of setting
			// them.
			v = v | flag;
			if (!setflag)
				v = v ^ flag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void FlagSet(ref long v, long flag, bool setflag)
		{
			v = v | flag;
			if (!setflag)
				v = v ^ flag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsFlagSet(int v, int flag)
		{
			// True only when every bit of flag is set, so a flag of 0 always gives true.
			return ((v & flag) == flag);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsFlagSet(long v, long flag)
		{
			return ((v & flag) == flag);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsFlagNotSet(int v, int flag)
		{
			// True only when none of the bits of flag is set.
			return ((v & flag) == 0);
		}
		#endregion


		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string NewWpName(int number, string format)
		{
			try
			{
				// An invalid format string throws FormatException and falls back to plain digits.
				// Example: 7 with "000" gives "007".
				return number.ToString(format);
			}
			catch (Exception)
			{
				return number.ToString();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string NameFromFilename(string filename)
		{
			// The replacements are case-sensitive and remove the markers anywhere in the name, not
			// only at the end. Leading and trailing underscores are trimmed afterwards.
			return filename.Replace(".GEOX", "").Replace(".geox", "").Replace(".PSGEOX", "").Replace("_Alk","").Trim(new char[] { '_' });
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string AddNowToFilename(string file)
		{
			// The directory part is dropped: the result is the stem, an underscore, the
			// NowToString timestamp and the original extension.
			string filestem = Path.GetFileNameWithoutExtension(file);
			string ext = Path.GetExtension(file);
			return filestem + "_" + NowToString() + ext;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string CutCulture(string assembly_fullname) // Version=4.0.2.0,
		{
			// Returns the text before the first comma. A comma at position 0 fails the p > 0 test,
			// and the whole string is returned.
			int p = assembly_fullname.IndexOf(",");
			if (p > 0)
			{
				return assembly_fullname.Substring(0, p);
			}
			return assembly_fullname;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetVersion(string assembly_fullname)
		{
			// Version=4.0.2.0, Culture=n
			int p1 = assembly_fullname.IndexOf(", Version=");
			int p2 = assembly_fullname.IndexOf(",", p1 + 1);
			if (p1 > 0 && p2 > 0)
			{
				var version = assembly_fullname.Substring(p1 + 10, p2 - p1 - 10);
				return version;
			}
			return assembly_fullname;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetExecutingAssemblyVersion()
		{
			// GetExecutingAssembly is the assembly that contains this code.
			var version = GetVersion(Assembly.GetExecutingAssembly().FullName);
			return version;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetAssemblyVersion(Assembly assembly)
		{
			var version = GetVersion(assembly.FullName);
			return version;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Wait(int milliseconds)
		{
			// Busy-waits by polling the clock, so the calling thread stays occupied for the whole
			// interval. Zero or a negative value returns after one check.
			var now = DateTime.Now;
			TimeSpan diff;
			do
			{
				diff = DateTime.Now - now;
			} while (diff.TotalMilliseconds< milliseconds);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string FormatDeOrEn(string text1, string text2)
		{
			// German keeps the given order. Other languages put text2 first and lower-case text1:
			// ("Open", "File") gives "File open".
			if (IsGerman)
				return text1 + " " + text2;
			else
				return text2 + " " + text1.ToLower();
		}

		/// <summary>
		/// True only when AppResources.ResourceLanguage is exactly "de".
		/// </summary>
		public static bool IsGerman { [MethodImpl(MethodImplOptions.NoInlining)] get { return AppResources.ResourceLanguage == "de"; } }

		/// <summary>
		/// Prüft ob eine gültige E-Mail-Adresse vorliegt.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsProperEmail(string email)
		{
			// A rough check: the trimmed text is longer than 7 characters and contains "@" and "."
			// anywhere, in any order. A null email throws.
			return email.Trim().Length > 7 && email.Contains("@") && email.Contains(".");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsWebFile(string file)
		{
			// The "http" prefix also matches "https". Both prefixes are compared with the current
			// culture, ignoring case.
			return file.StartsWith("http", StringComparison.CurrentCultureIgnoreCase) || file.StartsWith("srp://", StringComparison.CurrentCultureIgnoreCase);
		}
	}
}
