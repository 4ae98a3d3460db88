using System.Collections.Generic;
using System.Linq;
using LanraVia.Db;

namespace LanraVia.Xy
{
    public partial class Curve
    {
        /// <summary>
        /// A curve for each track or route of the selection.
        /// </summary>
        public static List<Curve> CreateCurves(Selection selection, XAxisMode x, YAxisMode y, bool yStart0)
        {
            return selection.Where(m => m.Track != null).Select(m => new Curve
            {
                Mark = m.Mark,
                Points = m.Track.SelectMany(s => s).ToList(),
                ModeX = x,
                ModeY = y,
                YStart0 = yStart0,
            }).ToList();
        }

        /// <summary>
        /// The curves stored with a mark (its XY data).
        /// </summary>
        public static IEnumerable<Curve> CreateCurves(IMarkWithPointsEx markex)
        {
            var data = (markex?.MoreData as MoreData)?.XYData as List<CurveData>;
            if (data == null)
                yield break;
            foreach (var d in data)
                yield return new Curve
                {
                    Mark = new Waypoint { Name = d.Name },
                    Points = d.Data?.ToList() ?? new List<IMarkPoint>(),
                    Visible = d.Visible,
                    Color = d.Color,
                };
        }
    }
}
