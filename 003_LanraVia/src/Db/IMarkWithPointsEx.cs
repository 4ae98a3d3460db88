namespace LanraVia.Db
{
    /// <summary>
    /// A mark with points (route, track, drawing) that a planner edits.
    /// </summary>
    public interface IMarkWithPointsEx : IMarkEx
    {
        ITourPlanner TourPlanner { get; set; }
        MoreData MoreData { get; }

        /// <summary>
        /// Inserts a point at the index (-1: at the end); false when the point does not fit the
        /// mark.
        /// </summary>
        bool AddPoint(IMarkPoint a_point, int a_index);
        void ClearPoints();
        int CountPoints();
    }
}
