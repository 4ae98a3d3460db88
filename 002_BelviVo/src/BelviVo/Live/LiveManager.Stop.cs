namespace BelviVo.Live
{
	public partial class LiveManager
	{
		/// <summary>
		/// Ends sharing the own position and polling the shared ones.
		/// </summary>
		public void Stop()
		{
			StopShareDelete();
			StopShareDownload();
		}
	}
}
