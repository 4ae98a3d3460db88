/*
 * Managed handle to a native track log, either created by the public constructor or wrapping a
 * pointer passed in by internal code. Its colour, map-display flag, identifier and track-point
 * list are reached through Module1 calls. The track points come back as a Trackpoints collection
 * built over the log's own list pointer, so edits made through it change this log. Clone and
 * CopyTo both copy log contents with nr, passing the destination first and this log second.
 */
using System;
using System.Runtime.InteropServices;

namespace GarXface
{
    unsafe public class TrackLog : ICloneable
    {
        #region Attributes

        private GarXface4.TrackLog* m_pTL;
        /// <summary>
        /// True when the log came in through the internal constructor.
        /// </summary>
        private bool m_bCreatedInternal;

        #endregion 

        #region Constants

        /// <summary>
        /// Indicates track log colors for version 312.
        /// </summary>
        public enum Colors_312
        {
            Black = 0x00,
            Dark_Red = 0x01,
            Dark_Green = 0x02,
            Dark_Yellow = 0x03,
            Dark_Blue = 0x04,
            Dark_Magenta = 0x05,
            Dark_Cyan = 0x06,
            Light_Gray = 0x07,
            Dark_Gray = 0x08,
            Red = 0x09,
            Green = 0x0a,
            Yellow = 0x0b,
            Blue = 0x0c,
            Magenta = 0x0d,
            Cyan = 0x0e,
            White = 0x0f,
            Default = 0xff
        }
        #endregion 

        #region Constructors and Deconstructors

        /// <summary>
        /// Gets a 40-byte block from Module1.@new and constructs it with rr. If rr throws, the
        /// finally block releases the block with the same size and the exception propagates. A null
        /// block leaves m_pTL null.
        /// </summary>
        unsafe public TrackLog()
        {
            m_bCreatedInternal = false;
            GarXface4.TrackLog* pNew = (GarXface4.TrackLog*)Module1.@new(40ul);
            bool bConstructed = false;
            try
            {
                m_pTL = (pNew != null) ? Module1.rr(pNew) : null;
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

        unsafe internal TrackLog(GarXface4.TrackLog* pTL)
        {
            m_bCreatedInternal = true;
            m_pTL = pTL;
        }

        unsafe internal GarXface4.TrackLog* GetInternalPtr()
        {
            return m_pTL;
        }

        #endregion

        #region Accessors
        public int Color
        {
            get
            {
                return (int)Module1.nk(m_pTL);
            }
            set
            {
                // The setter narrows to byte and keeps only the low eight bits: 511 (0x1FF) is
                // stored as 255, the Default colour, and -1 also becomes 255.
                Module1.nj(m_pTL, (byte)value);
            }
        }

        public bool DisplayOnMap
        {
            get
            {
                return Module1.nm(m_pTL);
            }
            set
            {
                Module1.nl(m_pTL, value);
            }
        }

        public string Identifier
        {
            set
            {
                // StringToHGlobalAnsi returns IntPtr.Zero for null, so assigning null leaves the
                // identifier unchanged; otherwise the ANSI buffer lives only until nn returns.
                IntPtr pString = Marshal.StringToHGlobalAnsi(value);
                if (pString != IntPtr.Zero)
                {
                    Module1.nn(m_pTL, (sbyte*)(void*)pString );
                    Marshal.FreeHGlobal(pString);
                }
            }
            get
            {
                return new string(Module1.np(m_pTL));
            }
        }
        #endregion

        public GarXface.Collections.Trackpoints Trackpoints
        {
            get
            {
                // Each access builds a new collection over the list pointer from nq, so a kept
                // collection and a fresh read of the property work on the same points.
                return new GarXface.Collections.Trackpoints(Module1.nq(m_pTL));
            }
        }

        public override string ToString()
        {
            return new string(Module1.np(m_pTL));
        }

        public virtual object Clone()
        {
            TrackLog pTL = new TrackLog();
            // The copy comes from the public constructor, so it has its own native log before nr
            // fills it from this one.
            Module1.nr(pTL.m_pTL, m_pTL);
            return pTL;
        }

        public void CopyTo(TrackLog other)
        {
            Module1.nr(other.m_pTL, m_pTL);
        }
    }
}
