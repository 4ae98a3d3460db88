using System;

namespace Wj
{
	public partial class ABj
	{
		public int Height => this.q6L();

		public int GetHeight()
		{
			return this.q6L();
		}

		/// <summary>
		/// Takes over a copy of the other image's pixels; an image of another size is scaled to
		/// this one.
		/// </summary>
		public void CopyFrom(ABj image)
		{
			ABj sized = image.S6Q(this.Width, this.q6L());
			this.r6I(Y6L.ETP<H3X<byte>>(sized.l6a()));
		}

		/// <summary>
		/// S6P for an alpha given as a number; values outside 0..255 are clamped.
		/// </summary>
		public void S6P(int maxAlpha)
		{
			this.S6P((byte)Math.Clamp(maxAlpha, 0, 255));
		}

		/// <summary>
		/// True when the image has a gap: at least one fully transparent pixel.
		/// </summary>
		public bool s6G()
		{
			var pixels = this.l6a();
			for (var row = pixels.GetLowerBound(0); row <= pixels.GetUpperBound(0); ++row)
			{
				for (var column = pixels.GetLowerBound(1); column <= pixels.GetUpperBound(1); ++column)
				{
					if (pixels[row, column].APg == 0)
						return true;
				}
			}

			return false;
		}
	}
}
