namespace SylaNor.Maps.World.Shape
{
	public partial struct CamSettings
	{
		/// <summary>
		/// Vertical field of view in degrees for a view of the given height; it is the same for
		/// every height.
		/// </summary>
		public float GetFovY(float height)
		{
			return FovY;
		}
	}
}
