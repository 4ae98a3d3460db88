using Wj;

namespace ErxWin.Imaging
{
	public static partial class ImageArrayTransform
	{
		/// <summary>
		/// Copies the area of the source array, flipped as the options say, into the destination
		/// with its top left corner at the offset.
		/// </summary>
		private static void qTu<T>(object source, qwJ area, T[,] destination, IntPoint offset, ept options) where T : struct
		{
			T[,] pixels = (T[,])source;
			bool horizontal = (options & ept.Horizontal) != 0;
			bool vertical = (options & ept.Vertical) != 0;
			for (int row = 0; row < area.Height; row++)
			{
				int sourceRow = area.Y + (vertical ? area.Height - 1 - row : row);
				for (int column = 0; column < area.Width; column++)
				{
					int sourceColumn = area.X + (horizontal ? area.Width - 1 - column : column);
					destination[offset.Y + row, offset.X + column] = pixels[sourceRow, sourceColumn];
				}
			}
		}
	}
}
