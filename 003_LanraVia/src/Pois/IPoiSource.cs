using System.Collections.Generic;
using LanraVia.Db;
using LanraVia.Portal;
using LanraVia.Qmv;

namespace LanraVia.Pois
{
    /// <summary>
    /// A database of points of interest shown on a map: its categories, theme and queries.
    /// </summary>
    public interface IPoiSource
    {
        ViewModel Viewmodel { get; }

        RenderThemeEx RenderthemeEx { get; set; }

        List<Category> PoiCategories { get; }

        /// <summary>
        /// The icon of the list entry for the category icon name.
        /// </summary>
        object GetListIcon(string Info);

        /// <summary>
        /// The SQL selecting the points of the columns for the values (area, categories).
        /// </summary>
        string GetMapQuery(string columns, object[] propertyValues);

        void GetQueryParams(string range, out string Columns, out string Conditions, out string OrderBy);

        /// <summary>
        /// The point as a waypoint.
        /// </summary>
        IMark ToWp(IMark info);
    }
}
