using LanraVia.Qmv;
using LanraVia.Pois;

namespace LanraVia.Db
{
    public static partial class PoiManager
    {
        /// <summary>
        /// The POI source of a POI layer's file, drawn with the render theme.
        /// </summary>
        public static IPoiSource Create(MapItem a_map, RenderThemeEx a_renderTheme, object a_options)
        {
            var source = new Wj.ewS(a_map, Rootfolder.ToRealPath(a_map.Url));
            if (a_renderTheme != null)
                source.RenderthemeEx = a_renderTheme;
            return source;
        }
    }
}
