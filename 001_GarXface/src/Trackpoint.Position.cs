namespace GarXface
{
    /// <summary>
    /// Position, altitude, depth and time. Module1.cs has no trackpoint natives for them but the
    /// natives of the native Location (a position, two heights and a time), which the native
    /// trackpoint is; they are reached by a cast.
    /// </summary>
    unsafe public partial class Trackpoint
    {
        #region Position

        /// <summary>
        /// Semicircles.
        /// </summary>
        public int Latitude
        {
            get
            {
                return Module1.kp(Module1.GarXface4_RunData_LocationClass_GetLocation((GarXface4.Location*)m_pTrkPt));
            }
            set
            {
                Module1.kr(Module1.GarXface4_RunData_LocationClass_GetLocation((GarXface4.Location*)m_pTrkPt), value);
            }
        }

        /// <summary>
        /// Semicircles.
        /// </summary>
        public int Longitude
        {
            get
            {
                return Module1.kq(Module1.GarXface4_RunData_LocationClass_GetLocation((GarXface4.Location*)m_pTrkPt));
            }
            set
            {
                Module1.ks(Module1.GarXface4_RunData_LocationClass_GetLocation((GarXface4.Location*)m_pTrkPt), value);
            }
        }

        public float Altitude
        {
            get
            {
                return Module1.GarXface4_RunData_LocationClass_Altitude_get((GarXface4.Location*)m_pTrkPt);
            }
            set
            {
                Module1.GarXface4_RunData_LocationClass_Altitude_set((GarXface4.Location*)m_pTrkPt, value);
            }
        }

        public float Depth
        {
            get
            {
                return Module1.GarXface4_RunData_LocationClass_Elevation_get((GarXface4.Location*)m_pTrkPt);
            }
            set
            {
                Module1.GarXface4_RunData_LocationClass_Elevation_set((GarXface4.Location*)m_pTrkPt, value);
            }
        }

        /// <summary>
        /// Seconds of the unit's clock; see UTC.
        /// </summary>
        public uint DateTime
        {
            get
            {
                return (uint)Module1.GarXface4_RunData_LocationClass_Timestamp_get((GarXface4.Location*)m_pTrkPt);
            }
            set
            {
                Module1.GarXface4_RunData_LocationClass_Timestamp_set((GarXface4.Location*)m_pTrkPt, (int)value);
            }
        }

        #endregion
    }
}
