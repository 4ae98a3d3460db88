namespace GarXface.Collections
{
    /// <summary>
    /// View over the native lap list of a Gps.
    /// </summary>
    unsafe public class Laps
    {
        private GarXface4.LapDataList* m_pLst;

        internal Laps(GarXface4.LapDataList* pLst)
        {
            m_pLst = pLst;
        }
    }
}
