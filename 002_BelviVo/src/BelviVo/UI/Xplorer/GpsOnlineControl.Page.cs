namespace BelviVo.UI.Xplorer
{
    public partial class GpsOnlineControl
    {
        /// <summary>
        /// The page of the given details panel; its content is built when it is first shown.
        /// </summary>
        public GpsOnlineControl(DetailsControl details)
        {
            _details = details;
            CreateContentFunc = CreateLayout;
        }
    }
}
