namespace Wj
{
	public partial class ABj
	{
		/// <summary>
		/// Smooth resize: bilinear sampling into a new image of the given size.
		/// </summary>
		public ABj N6c(int width, int height)
		{
			return this.ResizeBilinear(width, height);
		}

		/// <summary>
		/// Mixes the pixel of the other image at the same place into this one (d67).
		/// </summary>
		private void MergePixel(ABj image, x1p thread)
		{
			H3X<byte>[,] target = this.l6a();
			target[thread.wiw, thread.fiB] = this.d67(image.l6a()[thread.wiw, thread.fiB], target[thread.wiw, thread.fiB]);
		}

		/// <summary>
		/// One target pixel of ResizeBilinear; the step runs over height as columns and width as
		/// rows, so fiB is the target row and wiw the target column. Alpha comes from the top-left
		/// source pixel.
		/// </summary>
		private void SampleBilinear(ABj result, float scaleX, float scaleY, x1p thread)
		{
			int row = thread.fiB;
			int column = thread.wiw;
			H3X<byte>[,] source = this.l6a();
			int x0 = (int)(scaleX * column);
			int y0 = (int)(scaleY * row);
			int x1 = System.Math.Min(x0 + 1, this.Width - 1);
			int y1 = System.Math.Min(y0 + 1, this.q6L() - 1);
			float dx = scaleX * column - x0;
			float dy = scaleY * row - y0;
			H3X<byte> p00 = source[y0, x0];
			H3X<byte> p01 = source[y0, x1];
			H3X<byte> p10 = source[y1, x0];
			H3X<byte> p11 = source[y1, x1];
			H3X<byte> color = default(H3X<byte>);
			color.LPn = (byte)(p00.LPn * (1f - dx) * (1f - dy) + p01.LPn * dx * (1f - dy) + p10.LPn * dy * (1f - dx) + p11.LPn * dx * dy);
			color.QPH = (byte)(p00.QPH * (1f - dx) * (1f - dy) + p01.QPH * dx * (1f - dy) + p10.QPH * dy * (1f - dx) + p11.QPH * dx * dy);
			color.tPf = (byte)(p00.tPf * (1f - dx) * (1f - dy) + p01.tPf * dx * (1f - dy) + p10.tPf * dy * (1f - dx) + p11.tPf * dx * dy);
			color.APg = p00.APg;
			result.l6a()[row, column] = color;
		}
	}
}
