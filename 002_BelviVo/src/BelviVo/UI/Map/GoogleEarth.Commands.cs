using LanraVia.Db;

namespace BelviVo.UI.Map
{
    public partial class GoogleEarth
    {
        /// <summary>
        /// The commands of the map window's Google Earth group, working on that map.
        /// </summary>
        public GoogleEarth(IMapControlQvm3 mapControl)
        {
            _mapControl = mapControl;

            ExportCursor = new StatusButtonEx(ExportViewCursor)
            {
                Text = "Google Earth: cursor"
            };
            ExportMarks = new StatusButtonEx(ExportMarksView)
            {
                Text = "Google Earth: loaded marks"
            };
            ImportView = new StatusButtonEx(ImportViewCursor)
            {
                Text = "Google Earth: cursor from clipboard"
            };
        }
    }
}
