/*
 * Managed wrapper for a native flight-book record; each property get and set forwards to a Module1
 * call on m_pFBR. A record either owns its native object (public constructor) or merely views one
 * that lives elsewhere, such as a list element (internal constructor). m_bCreatedInternal records
 * which case applies, and CleanUp frees the native object only when the record owns it. String
 * properties cross the boundary as ANSI text: setters copy the value into an unmanaged buffer for
 * the call and free it afterwards, and getters copy the native text into a new managed string.
 * Clone returns an owning record filled by Module1.pq.
 */
using System;
using System.Runtime.InteropServices;
using GarXface4;
//----------------------------------------------------------------------------
namespace GarXface
{
    //##################################################################################
    unsafe public class FlightBookRecord : ICloneable, IDisposable
    {
        /// <summary>
        /// Native record behind every property. It becomes null after an owning record is disposed.
        /// </summary>
        GarXface4.FlightBookRecord* m_pFBR;
        /// <summary>
        /// True when the pointer came from the internal constructor. Such a record never frees the
        /// pointer, because its source, for example the list in FlightBookRecords, still holds it.
        /// </summary>
        bool m_bCreatedInternal;
        //===============================================================
        public FlightBookRecord()
        {
            // Raw 104-byte block initialised in place by Module1.py. If py throws, the block is
            // deleted and the exception rethrown.
            GarXface4.FlightBookRecord* pMem = (GarXface4.FlightBookRecord*)Module1.@new(104UL);
            try
            {
                m_pFBR = (pMem != null) ? Module1.py(pMem) : null;
            }
            catch
            {
                Module1.delete(pMem);
                throw;
            }
            // Marks this record as the owner, so Dispose will run Module1.pz and delete the block.
            m_bCreatedInternal = false;
        }
        //===============================================================
        internal FlightBookRecord(GarXface4.FlightBookRecord* pFBR)
        {
            m_pFBR = pFBR;
            m_bCreatedInternal = true;
        }

        //===============================================================
        internal GarXface4.FlightBookRecord* GetInternalPtr()
        {
            // Lets collection code pass the native record to list calls. Ownership of the pointer
            // does not change.
            return m_pFBR;
        }

        //===============================================================
        public string AircraftID
        {
            set
            {
                // StringToHGlobalAnsi returns IntPtr.Zero for null, so assigning null leaves the
                // stored text unchanged rather than clearing it.
                IntPtr ptr = Marshal.StringToHGlobalAnsi(value);
                if (ptr != IntPtr.Zero)
                {
                    Module1.pm(m_pFBR, (sbyte*)ptr.ToPointer());
                    // The buffer is freed as soon as Module1.pm returns, so the pointer passed to
                    // it is no longer valid afterwards.
                    Marshal.FreeHGlobal(ptr);
                }
            }

            get
            {
                // Each read builds a new managed string, so later changes to the record do not
                // show up in a string already returned.
                return new string(Module1.pn(m_pFBR));
            }
        }

        //===============================================================
        public string ArrivalIdent
        {
            set
            {
                IntPtr ptr = Marshal.StringToHGlobalAnsi(value);
                if (ptr != IntPtr.Zero)
                {
                    Module1.pk(m_pFBR, (sbyte*)ptr.ToPointer());
                    Marshal.FreeHGlobal(ptr);
                }
            }

            get
            {
                return new string(Module1.pl(m_pFBR));
            }
        }

        //===============================================================
        public string ArrivalName
        {
            set
            {
                IntPtr ptr = Marshal.StringToHGlobalAnsi(value);
                if (ptr != IntPtr.Zero)
                {
                    Module1.pi(m_pFBR, (sbyte*)ptr.ToPointer());
                    Marshal.FreeHGlobal(ptr);
                }
            }

            get
            {
                return new string(Module1.pj(m_pFBR));
            }
        }

        //===============================================================
        public bool CrossCountryFlag
        {
            set
            {
                Module1.pc(m_pFBR, value);
            }

            get
            {
                return Module1.pd(m_pFBR);
            }
        }

        //===============================================================
        public string DepartureIdent
        {
            set
            {
                // Same null rule as the other string setters: a null value skips the native call.
                IntPtr ptr = Marshal.StringToHGlobalAnsi(value);
                if (ptr != IntPtr.Zero)
                {
                    Module1.pg(m_pFBR, (sbyte*)ptr.ToPointer());
                    Marshal.FreeHGlobal(ptr);
                }
            }

            get
            {
                return new string(Module1.ph(m_pFBR));
            }
        }

        //===============================================================
        public string DepartureName
        {
            set
            {
                IntPtr ptr = Marshal.StringToHGlobalAnsi(value);
                if (ptr != IntPtr.Zero)
                {
                    Module1.pe(m_pFBR, (sbyte*)ptr.ToPointer());
                    Marshal.FreeHGlobal(ptr);
                }
            }

            get
            {
                return new string(Module1.pf(m_pFBR));
            }
        }

        //===============================================================
        public float Distance
        {
            set
            {
                Module1.pa(m_pFBR, value);
            }

            get
            {
                return Module1.pb(m_pFBR);
            }
        }

        //===============================================================
        public int LandingPositionLat
        {
            set
            {
                // Landing and take-off positions share the coordinate accessors kp, kq, kr and ks.
                // The only difference is that landing positions are reached through Module1.pp and
                // take-off positions through Module1.po.
                Module1.kr(Module1.pp(m_pFBR), value);
            }

            get
            {
                return Module1.kp(Module1.pp(m_pFBR));
            }
        }

        //===============================================================
        public int LandingPositionLon
        {
            set
            {
                Module1.ks(Module1.pp(m_pFBR), value);
            }

            get
            {
                return Module1.kq(Module1.pp(m_pFBR));
            }
        }

        //===============================================================
        public uint LandingTime
        {
            set
            {
                // In an unchecked context the cast keeps the bit pattern. 3000000000 is passed as
                // -1294967296, and the getter's cast back to uint restores 3000000000.
                Module1.op(m_pFBR, (int)value);
            }

            get
            {
                return ((uint)Module1.oq(m_pFBR));
            }
        }

        //===============================================================
        public float MaxAltitude
        {
            set
            {
                Module1.oy(m_pFBR, value);
            }

            get
            {
                return Module1.oz(m_pFBR);
            }
        }

        //===============================================================
        public float MaxSpeed
        {
            set
            {
                Module1.ow(m_pFBR, value);
            }

            get
            {
                return Module1.ox(m_pFBR);
            }
        }

        //===============================================================
        public uint NightTime
        {
            set
            {
                // NightTime and NumberOfLandings pass the uint through without conversion, unlike
                // the two time properties.
                Module1.os(m_pFBR, value);
            }

            get
            {
                return Module1.ot(m_pFBR);
            }
        }

        //===============================================================
        public uint NumberOfLandings
        {
            set
            {
                Module1.ou(m_pFBR, value);
            }

            get
            {
                return Module1.ov(m_pFBR);
            }
        }

        //===============================================================
        public int TakeOffPositionLat
        {
            set
            {
                Module1.kr(Module1.po(m_pFBR), value);
            }

            get
            {
                return Module1.kp(Module1.po(m_pFBR));
            }
        }

        //===============================================================
        public int TakeOffPositionLon
        {
            set
            {
                Module1.ks(Module1.po(m_pFBR), value);
            }

            get
            {
                return Module1.kq(Module1.po(m_pFBR));
            }
        }

        //===============================================================
        public uint TakeOffTime
        {
            set
            {
                // Same bit-preserving int round trip as LandingTime.
                Module1.om(m_pFBR, (int)value);
            }

            get
            {
                return ((uint)Module1.oo(m_pFBR));
            }
        }

        //===============================================================
        public override string ToString()
        {
            // Returns the same text as the ArrivalIdent getter, since both read it through
            // Module1.pl.
            return new string(Module1.pl(m_pFBR));
        }

        //===============================================================
        void CopyTo(FlightBookRecord other)
        {
            // Writes this record into other through Module1.pq, with the same argument order Clone
            // uses: destination first, source second.
            Module1.pq(other.m_pFBR, m_pFBR);
        }

        //--------------------------------------------------------------------
        void
        CleanUp()
        {
            // Non-owning records skip all cleanup, so disposing a record taken from a collection
            // leaves the list element intact.
            if (!m_bCreatedInternal)
            {
                GarXface4.FlightBookRecord* pFBR = m_pFBR;
                if (pFBR != null)
                {
                    // Module1.pz runs before the block is deleted. The field is then cleared, so a
                    // second Dispose finds null and does nothing.
                    Module1.pz(pFBR);
                    Module1.delete(pFBR);
                    m_pFBR = null;
                }
            }
        }

        #region ICloneable Members

        //===============================================================
        public virtual object Clone()
        {
            // The copy comes from the public constructor, so it owns its native object and needs
            // its own Dispose, even when the source is a non-owning view into a list.
            FlightBookRecord other = new FlightBookRecord();
            Module1.pq(other.m_pFBR, m_pFBR);

            return other;
        }

        #endregion

        #region IDisposable Members

        //===============================================================
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Nothing is freed on the false path, so an owning record that is never disposed
                // keeps its native block.
                CleanUp();
            }
        }

        //===============================================================
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
