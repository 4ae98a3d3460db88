using System;
using System.Threading.Tasks;

namespace LanraVia.Db
{
    /// <summary>
    /// A planner (route, track, drawing, waypoints...) that adds the points the user clicks to the
    /// mark it edits.
    /// </summary>
    public interface ITourPlanner
    {
        IMarkEx MarkEx { get; }

        Task SetActive(bool active);

        Task AddPoint(IMarkPoint point, Action<Selection> callback, ReportProgressDelegate progress);
    }
}
