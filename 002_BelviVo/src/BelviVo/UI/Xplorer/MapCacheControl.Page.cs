namespace BelviVo.UI.Xplorer
{
    public partial class MapCacheControl
    {
        /// <summary>
        /// The page of the given details panel; its content is built when it is first shown.
        /// </summary>
        public MapCacheControl(DetailsControl details)
        {
            _details = details;
            CreateContentFunc = GenerateContent;
        }
    }
}
