using System.Collections.Generic;
using LanraVia.Xy;

namespace LanraVia.Db
{
    /// <summary>
    /// Data a mark brings for its details: curves for the diagram and a details page of its own.
    /// </summary>
    public partial class MoreData
    {
        public List<CurveData> XYData { get; set; }
        public DiagranSettings XYSettings { get; set; }
    }
}
