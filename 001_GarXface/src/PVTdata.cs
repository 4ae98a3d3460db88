namespace GarXface
{
    /// <summary>
    /// Read-only view over the native position, velocity and time record of a Gps. The natives are
    /// matched by type and order; their labels in Module1.cs are kept where the types agree.
    /// </summary>
    unsafe public class PVTdata
    {
        #region Constants

        /// <summary>
        /// Fix types as the unit reports them.
        /// </summary>
        public enum FixTypes
        {
            NoFix = 0x00,
            Any = 0x01,
            Gps2dFix = 0x02,
            Gps3dFix = 0x03,
            Dgps2dFix = 0x04,
            Dgps3dFix = 0x05
        }

        #endregion

        #region Attributes

        private GarXface4.PVTdata* m_pPVT;

        #endregion

        #region Constructors and Deconstructors

        internal PVTdata(GarXface4.PVTdata* pPVT)
        {
            m_pPVT = pPVT;
        }

        #endregion

        #region Accessors

        public bool ValidData
        {
            get { return Module1.GarXface4_PVTdata_FixValuesAreValid_get(m_pPVT); }
        }

        public float Altitude
        {
            get { return Module1.GarXface4_PVTdata_AltitudeMeters_get(m_pPVT); }
        }

        public float EpeHorizontalOnly
        {
            get { return Module1.GarXface4_PVTdata_EpeMeters_get(m_pPVT); }
        }

        public float EpeVerticalOnly
        {
            get { return Module1.GarXface4_PVTdata_EveMsec_get(m_pPVT); }
        }

        public FixTypes FixType
        {
            get { return (FixTypes)Module1.GarXface4_PVTdata_FixType_get(m_pPVT); }
        }

        public int WeekNumberDays
        {
            get { return Module1.GarXface4_PVTdata_GpsWeek_get(m_pPVT); }
        }

        public int LeapSeconds
        {
            get { return Module1.GarXface4_PVTdata_GpsTowSec_get(m_pPVT); }
        }

        /// <summary>
        /// Radians.
        /// </summary>
        public double Latitude
        {
            get { return Module1.GarXface4_PVTdata_LatitudeRadians_get(m_pPVT); }
        }

        /// <summary>
        /// Radians.
        /// </summary>
        public float Longitude
        {
            get { return Module1.GarXface4_PVTdata_LongitudeRadians_get(m_pPVT); }
        }

        public float TimeOfWeek
        {
            get { return Module1.GarXface4_PVTdata_PdopValue_get(m_pPVT); }
        }

        public float VelocityEast
        {
            get { return Module1.GarXface4_PVTdata_WgsEast_get(m_pPVT); }
        }

        public float VelocityNorth
        {
            get { return Module1.GarXface4_PVTdata_WgsNorthMps_get(m_pPVT); }
        }

        public float MslHeight
        {
            get { return Module1.GarXface4_PVTdata_WgsUp_get(m_pPVT); }
        }

        #endregion
    }
}
