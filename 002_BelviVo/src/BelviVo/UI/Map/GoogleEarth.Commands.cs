using LanraVia.Db;
using LanraVia.Localization;

namespace BelviVo.UI.Map
{
    public partial class GoogleEarth
    {
        /// <summary>
        /// The commands of the map window's Google Earth group, working on that map; their buttons
        /// go into the map toolbar's Google Earth section.
        /// </summary>
        public GoogleEarth(IMapControlQvm3 mapControl)
        {
            _mapControl = mapControl;

            ExportCursor = new StatusButtonEx(ExportViewCursor)
            {
                Text = AppResources.GEExportCursor,
                ToolbarGroup = Wj.SJ0.Q903(142684)
            };
            ExportMarks = new StatusButtonEx(ExportMarksView)
            {
                Text = AppResources.GEExportMarks,
                ToolbarGroup = Wj.SJ0.Q903(142684)
            };
            ImportView = new StatusButtonEx(ImportViewCursor)
            {
                Text = AppResources.GEImportCursor,
                ToolbarGroup = Wj.SJ0.Q903(142684)
            };
        }
    }
}
