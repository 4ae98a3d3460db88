/*
 * Read-only view of a native position that keeps the pointer it was handed and reads latitude and
 * longitude through Module1 on each access, so every read reflects the native data at that moment.
 */
namespace GarXface
{
    unsafe public class Position
    {
        #region Attributes

        internal GarXface4.Position* m_pPosition;

        #endregion

        #region Constructors and Deconstructors

        internal Position(GarXface4.Position* pPosition)
        {
            m_pPosition = pPosition;
        }
        #endregion 

        #region Public Members

        public double Latitude
        {
            get
            {
                return Module1.ic(m_pPosition);
            }
        }

        public double Longitude
        {
            get
            {
                return Module1.id(m_pPosition);
            }
        }

        #endregion 
    }
}
