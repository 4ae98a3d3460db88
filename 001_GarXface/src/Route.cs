using System;
using System.Runtime.InteropServices;

namespace GarXface
{
    /// <summary>
    /// Wrapper over a native route, in the manner of TrackLog: a route made with the public
    /// constructor is not freed by this class.
    /// </summary>
    unsafe public class Route
    {
        #region Attributes

        private GarXface4.Route* m_pRte;

        #endregion

        #region Constructors and Deconstructors

        unsafe public Route()
        {
            // The part gives no size for the native route. It holds what the 40-byte track log
            // holds (a list, a small number and a text), so it gets the same size.
            GarXface4.Route* pNew = (GarXface4.Route*)Module1.@new(40ul);
            bool bConstructed = false;
            try
            {
                m_pRte = (pNew != null) ? Module1.GarXface4_Route_Copy(pNew) : null;
                bConstructed = true;
            }
            finally
            {
                if (!bConstructed)
                {
                    Module1.delete((void*)pNew, 40ul);
                }
            }
        }

        unsafe internal Route(GarXface4.Route* pRte)
        {
            m_pRte = pRte;
        }

        unsafe internal GarXface4.Route* GetInternalPtr()
        {
            return m_pRte;
        }

        #endregion

        #region Accessors

        public string Comment
        {
            set
            {
                IntPtr pString = Marshal.StringToHGlobalAnsi(value);
                if (pString != IntPtr.Zero)
                {
                    Module1.GarXface4_Route_Name_set(m_pRte, (sbyte*)(void*)pString);
                    Marshal.FreeHGlobal(pString);
                }
            }
            get
            {
                return new string(Module1.GarXface4_Route_Name_get(m_pRte));
            }
        }

        public short Number
        {
            get
            {
                return Module1.GarXface4_RunData_CXLevel_get(m_pRte);
            }
            set
            {
                Module1.GarXface4_RunData_CXLevel_set(m_pRte, value);
            }
        }

        #endregion

        public GarXface.Collections.Waypoints Waypoints
        {
            get
            {
                // No native accessor hands out the route's waypoints: the native route is itself
                // the waypoint list, so the view is made over the route.
                return new GarXface.Collections.Waypoints((GarXface4.WaypointList*)m_pRte);
            }
        }
    }
}
