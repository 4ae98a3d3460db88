namespace GarXface.Collections
{
    /// <summary>
    /// View over the native run list of a Gps.
    /// </summary>
    unsafe public class Runs
    {
        private GarXface4.RunDataList* m_pLst;

        internal Runs(GarXface4.RunDataList* pLst)
        {
            m_pLst = pLst;
        }
    }
}
