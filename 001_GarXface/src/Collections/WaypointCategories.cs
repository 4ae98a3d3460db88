namespace GarXface.Collections
{
    /// <summary>
    /// View over the native waypoint category list of a Gps.
    /// </summary>
    unsafe public class WaypointCategories
    {
        private GarXface4.WaypointCategoryList* m_pLst;

        internal WaypointCategories(GarXface4.WaypointCategoryList* pLst)
        {
            m_pLst = pLst;
        }
    }
}
