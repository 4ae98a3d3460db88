namespace Wj
{
	public partial class ABj
	{
		/// <summary>
		/// The encoded image, or only the part of it when a part is given.
		/// </summary>
		public ABj(byte[] encoded, Eto.Drawing.Rectangle? part) : this(encoded)
		{
			if (part.HasValue)
			{
				var r = part.Value;
				this.r6I(this.H6s(r.X, r.Y, r.Width, r.Height).l6a());
			}
		}
	}
}
