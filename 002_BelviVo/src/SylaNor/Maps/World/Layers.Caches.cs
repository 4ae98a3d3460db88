namespace SylaNor.Maps.World
{
	public partial class Layers
	{
		/// <summary>
		/// Releases the lookup caches; the layers themselves are disposed by whoever removes them.
		/// </summary>
		public void Dispose()
		{
			DeInitVisibilityLookupCache();
		}
	}
}
