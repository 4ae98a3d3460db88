namespace BelviVo.UI.Xplorer
{
    public partial class TrackDetailsControl
    {
        /// <summary>
        /// The page of the given details panel; its content is built when it is first shown.
        /// </summary>
        public TrackDetailsControl(DetailsControl details) : this()
        {
            _details = details;
            CreateContentFunc = DistanceStatsPanel;
        }
    }
}
