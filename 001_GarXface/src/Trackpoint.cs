/*
 * Managed handle to one native track point, holding cadence, distance, heart rate, temperature, a
 * sensor flag and a new-track flag, each read or written through Module1 on every access.
 * Ownership depends on the constructor. The public one builds its own 64-byte point, which Dispose
 * later tears down. The internal one wraps an existing point, such as a Trackpoints element, and
 * Dispose leaves it alone.
 */
using System;

namespace GarXface
{
    unsafe public partial class Trackpoint : IDisposable
    {
        #region Attributes

        private GarXface4.Trackpoint* m_pTrkPt;
        /// <summary>
        /// False only for points this object created; m_Dispose frees nothing while it is true.
        /// </summary>
        private bool m_bCreatedInternal;

        #endregion

        #region Constructors and Deconstructors 

        unsafe public Trackpoint()
        {
            m_bCreatedInternal = false;
            GarXface4.Trackpoint* pNew = (GarXface4.Trackpoint*)Module1.@new(64ul);
            bool bConstructed = false;
            try
            {
                // If rs throws, the finally block hands the raw block to delete and the exception
                // propagates; a null block leaves m_pTrkPt null.
                m_pTrkPt = (pNew != null) ? Module1.rs(pNew) : null;
                bConstructed = true;
            }
            finally
            {
                if (!bConstructed)
                {
                    Module1.delete((void*)pNew);
                }
            }
        }

        unsafe internal Trackpoint(GarXface4.Trackpoint* pTrkPt)
        {
            m_bCreatedInternal = true;
            m_pTrkPt = pTrkPt;
        }

        unsafe internal GarXface4.Trackpoint* GetInternalPtr()
        {
            return m_pTrkPt;
        }

        /// <summary>
        /// Runs rt and then delete, in that order, and nulls the pointer, so a second Dispose finds
        /// null and does nothing.
        /// </summary>
        unsafe private void m_Dispose()
        {
            if( !m_bCreatedInternal )
            {
                if (m_pTrkPt != null)
                {
                    Module1.rt(m_pTrkPt);
                    Module1.delete((void*)m_pTrkPt);
                    m_pTrkPt = null;
                }
            }
        }

        #endregion

        #region Accessors

        public int Cadence
        {
            get
            {
                return Module1.hz(m_pTrkPt);
            }
            set
            {
                Module1.ia(m_pTrkPt, value);
            }
        }

        public float Distance
        {
            get
            {
                return Module1.hv(m_pTrkPt);
            }
            set
            {
                Module1.hw(m_pTrkPt, value);
            }
        }

        /// <summary>
        /// Read-only; there is no setter.
        /// </summary>
        public bool HasSensor
        {
            get
            {
                return Module1.hu(m_pTrkPt);
            }
        }

        public int HeartRate
        {
            get
            {
                return Module1.hx(m_pTrkPt);
            }
            set
            {
                Module1.hy(m_pTrkPt, value);
            }
        }

        public bool IsNewTrack
        {
            get
            {
                return Module1.hr(m_pTrkPt);
            }
            set
            {
                Module1.hq(m_pTrkPt, value);
            }
        }

        public float Temperature
        {
            get
            {
                return Module1.hs(m_pTrkPt);
            }
            set
            {
                Module1.ht(m_pTrkPt, value);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Called with false, this does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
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
