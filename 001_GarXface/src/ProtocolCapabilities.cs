/*
 * Read-only wrapper over a native protocol-capabilities record that returns each protocol or
 * data-type number as an int. Disposing it runs an empty cleanup, so nothing is released.
 */
using System;

namespace GarXface
{
    public class ProtocolCapabilities : IDisposable
    {
        unsafe private GarXface4.ProtocolCapabilities* m_pProtocolCapabilities;

        internal ProtocolCapabilities()
        {
        }

        unsafe internal ProtocolCapabilities(GarXface4.ProtocolCapabilities* pProtocolCapabilities)
        {
            m_pProtocolCapabilities = pProtocolCapabilities;
        }

        unsafe public int AlmDataType
        {
            get
            {
                // Reads the 16-bit value at the very start of the record directly, not through a
                // Module1 accessor, then widens it to int; this depends on that field sitting at
                // offset zero.
                return (int)*(short*)m_pProtocolCapabilities;
            }
        }

        unsafe public int WptProtocol
        {
            get
            {
                // Each remaining getter widens the accessor's result to int, so callers compare
                // against plain integers.
                return (int)Module1.GarXface4_ProtocolCapabilities_WptProtocol_get(m_pProtocolCapabilities);
            }
        }

        unsafe public int WptDataType
        {
            get
            {
                return (int)Module1.GarXface4_ProtocolCapabilities_WptDataType_get(m_pProtocolCapabilities);
            }
        }

        unsafe public int RteProtocol
        {
            get
            {
                return (int)Module1.GarXface4_ProtocolCapabilities_RteProtocol_get(m_pProtocolCapabilities);
            }
        }

        unsafe public int RteDataType
        {
            get
            {
                return (int)Module1.GarXface4_ProtocolCapabilities_RteDataType_get(m_pProtocolCapabilities);
            }
        }

        unsafe public int TrkProtocol
        {
            get
            {
                return (int)Module1.GarXface4_ProtocolCapabilities_TrkProtocol_get(m_pProtocolCapabilities);
            }
        }

        unsafe public int PVTProtocol
        {
            get
            {
                return (int)Module1.GarXface4_ProtocolCapabilities_PVTProtocol_get(m_pProtocolCapabilities);
            }
        }

        #region IDisposable Members

        unsafe private void m_Dispose()
        {
        }

        /// <summary>
        /// Only the disposing path does anything, and m_Dispose has an empty body, so Dispose
        /// neither frees nor clears the pointer.
        /// </summary>
        unsafe protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
