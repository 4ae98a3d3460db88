/*
 * Managed front end to a native Gps object. The constructor allocates and builds it, read-only
 * properties wrap the pointers it yields for laps, runs, routes, waypoints, track logs,
 * flight-book records and device data, and CleanUp tears everything down. No wrapper is cached:
 * every property read builds a new one around the pointer Module1 returns at that moment. Progress
 * and cancellation are reported through five events whose add and remove accessors lock on the
 * instance, and the internal Fire_ methods raise them. The state shared across the class is the
 * native Gps pointer, two optional device pointers and the cached PVT flag.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using GarXface4;
//----------------------------------------------------------------------------
namespace GarXface
{
    unsafe public partial class Gps : IDisposable
    {
        /// <summary>
        /// Backing delegates for the five public events. Each is null until a handler is added.
        /// </summary>
        EventHandlers.NotifyTotalHandler NotifyTotalEvent;
        EventHandlers.NotifyCurrentHandler NotifyCurrentEvent;
        EventHandlers.NotifyTransferCompleteHandler NotifyTransferCompleteEvent;
        EventHandlers.NotifyTransferCanceledHandler NotifyTransferCanceledEvent;
        EventHandlers.InquireAbortHandler InquireAbortEvent;

        GarXface4.Gps* m_pGps;
        /// <summary>
        /// Optional native devices held by this object. They start null, and CleanUp releases
        /// whichever are set.
        /// </summary>
        GarXface4.GpsComPortDevice* m_pComPortDevice;
        GarXface4.GpsUsbDevice* m_pUsbDevice;
        /// <summary>
        /// Cached copy of the last value assigned to PVTdataOn. It is not read back from the native
        /// object.
        /// </summary>
        bool m_bPVTon;
        //--------------------------------------------------------------------
        public
        Gps()
        {
            // 200-byte block built in place by Module1.qb. If qb throws, the block is deleted with
            // the same size and the exception rethrown, so m_pGps is never assigned.
            GarXface4.Gps* pMem = (GarXface4.Gps*)Module1.@new(200UL);
            try
            {
                m_pGps = (pMem != null) ? Module1.qb(pMem) : null;
            }
            catch
            {
                Module1.delete(pMem, 200UL);
                throw;
            }
            m_pComPortDevice = null;
            m_pUsbDevice = null;
            m_bPVTon = false;
        }

        //===============================================================
        void
        CleanUp()
        {
            // Teardown order is the COM-port device, then the USB device, then the Gps object
            // itself. Each goes through its Module1 teardown call, is deleted with the size it was
            // allocated with (32, 48 and 200 bytes), and has its field cleared.
            GarXface4.GpsComPortDevice* pCPD = m_pComPortDevice;
            if (pCPD != null)
            {
                Module1.qa(pCPD);
                Module1.delete(pCPD, 32UL);
                m_pComPortDevice = null;
            }

            GarXface4.GpsUsbDevice* pUd = m_pUsbDevice;
            if (pUd != null)
            {
                Module1.qy(pUd);
                Module1.delete(pUd, 48UL);
                m_pUsbDevice = null;
            }

            GarXface4.Gps* pGps = m_pGps;
            if (pGps != null)
            {
                Module1.qc(pGps);
                Module1.delete(pGps, 200UL);
                m_pGps = null;
            }
        }

        //===============================================================
        public bool IsOpen
        {
            get { return Module1.im(m_pGps); }
        }
        //===============================================================
        public string UnitID
        {
            // The composite format "{0}" applies the default formatting of whatever type
            // Module1.it returns.
            get { return string.Format("{0}", Module1.it(m_pGps)); }
        }

        //===============================================================
        public Collections.Laps Laps
        {
            // A new Laps wrapper is built on every read, around whatever pointer Module1.iw
            // returns at that moment.
            get { return new Collections.Laps(Module1.iw(m_pGps)); }
        }

        //===============================================================
        public Collections.Runs Runs
        {
            get { return new Collections.Runs(Module1.iy(m_pGps)); }
        }

        //===============================================================
        public ProductData ProductData
        {
            get { return new ProductData(Module1.io(m_pGps)); }
        }

        //===============================================================
        public Position Position
        {
            get { return new Position(Module1.ip(m_pGps)); }
        }

        //===============================================================
        public PVTdata PVTdata
        {
            get { return new PVTdata(Module1.ir(m_pGps)); }
        }

        //===============================================================
        public bool PVTdataOn
        {
            set
            {
                // True goes to Module1.iu and false to Module1.iv, in both cases with true as the
                // second argument. The cache is updated only after the call, so it keeps its old
                // value if the call throws.
                if (value == true) Module1.iu(m_pGps, true);
                else Module1.iv(m_pGps, true);
                m_bPVTon = value;
            }

            // Reports the cached flag, so it reads false after construction until a value is
            // assigned.
            get { return m_bPVTon; }
        }

        //===============================================================
        public FitnessUserProfile FitnessUserProfile
        {
            get { return new FitnessUserProfile(Module1.ix(m_pGps)); }
        }

        //===============================================================
        public Collections.Routes Routes
        {
            get { return new Collections.Routes(Module1.ik(m_pGps)); }
        }

        //===============================================================
        public Collections.Waypoints Waypoints
        {
            get { return new Collections.Waypoints(Module1.ii(m_pGps)); }
        }

        //===============================================================
        public Collections.WaypointCategories WaypointCategories
        {
            get { return new Collections.WaypointCategories(Module1.ij(m_pGps)); }
        }

        //===============================================================
        public Collections.TrackLogs TrackLogs
        {
            get { return new Collections.TrackLogs(Module1.il(m_pGps)); }
        }

        //===============================================================
        public Collections.FlightBookRecords FlightBookRecords
        {
            // The returned FlightBookRecords wrapper frees nothing itself, and disposing records
            // read from it leaves the list untouched.
            get { return new Collections.FlightBookRecords(Module1.iz(m_pGps)); }
        }
        //===============================================================
        #region event source
        //-------------------------------------------------------------------
        public event EventHandlers.NotifyTotalHandler NotifyTotal
        {
            // Synchronized on an instance accessor locks the Gps object itself, so concurrent
            // subscribers cannot lose each other's handlers during the read-modify-write of the
            // delegate field.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                NotifyTotalEvent += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                NotifyTotalEvent -= value;
            }
        }

        protected void raise_NotifyTotal(int value0)
        {
            // Copying the field into a local first means a handler removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            EventHandlers.NotifyTotalHandler handler = this.NotifyTotalEvent;
            if (handler != null) handler(value0);
        }

        //-------------------------------------------------------------------
        public event EventHandlers.NotifyCurrentHandler NotifyCurrent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                NotifyCurrentEvent += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                NotifyCurrentEvent -= value;
            }
        }

        protected void raise_NotifyCurrent(int value0)
        {
            EventHandlers.NotifyCurrentHandler handler = this.NotifyCurrentEvent;
            if (handler != null) handler(value0);
        }

        //-------------------------------------------------------------------
        public event EventHandlers.NotifyTransferCompleteHandler NotifyTransferComplete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                NotifyTransferCompleteEvent += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                NotifyTransferCompleteEvent -= value;
            }
        }

        protected void raise_NotifyTransferComplete()
        {
            EventHandlers.NotifyTransferCompleteHandler handler = this.NotifyTransferCompleteEvent;
            if (handler != null) handler();
        }

        //-------------------------------------------------------------------
        public event EventHandlers.NotifyTransferCanceledHandler NotifyTransferCanceled
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                NotifyTransferCanceledEvent += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                NotifyTransferCanceledEvent -= value;
            }
        }

        protected void raise_NotifyTransferCanceled()
        {
            EventHandlers.NotifyTransferCanceledHandler handler = this.NotifyTransferCanceledEvent;
            if (handler != null) handler();
        }

        //-------------------------------------------------------------------
        public event EventHandlers.InquireAbortHandler InquireAbort
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                InquireAbortEvent += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                InquireAbortEvent -= value;
            }
        }

        protected bool raise_InquireAbort()
        {
            EventHandlers.InquireAbortHandler handler = this.InquireAbortEvent;
            // With several handlers attached, a multicast delegate returns only the last handler's
            // result. An earlier handler returning true is overridden by a later one returning
            // false.
            if (handler != null) return handler();
            // No subscriber counts as no request to abort.
            return false;
        }

        #endregion
        #region event source firers

        /// <summary>
        /// Internal counterpart of raise_NotifyTotal, with the same snapshot-then-invoke behaviour,
        /// for code elsewhere in this assembly.
        /// </summary>
        internal void Fire_NotifyTotal(int total)
        {
            EventHandlers.NotifyTotalHandler handler = this.NotifyTotalEvent;
            if (handler != null) handler(total);
        }

        internal void Fire_NotifyCurrent(int current)
        {
            EventHandlers.NotifyCurrentHandler handler = this.NotifyCurrentEvent;
            if (handler != null) handler(current);
        }

        internal void Fire_NotifyTransferComplete()
        {
            EventHandlers.NotifyTransferCompleteHandler handler = this.NotifyTransferCompleteEvent;
            if (handler != null) handler();
        }

        internal void Fire_NotifyTransferCanceled()
        {
            EventHandlers.NotifyTransferCanceledHandler handler = this.NotifyTransferCanceledEvent;
            if (handler != null) handler();
        }

        internal bool Fire_InquireAbort()
        {
            EventHandlers.InquireAbortHandler handler = this.InquireAbortEvent;
            // Same last-handler-wins rule as raise_InquireAbort, and false when nothing is
            // subscribed.
            if (handler != null) return handler();
            return false;
        }
        #endregion
        #region IDisposable Members

        //===============================================================
        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose frees the native Gps object and its devices. The false path
            // does nothing.
            if (disposing)
            {
                CleanUp();
            }
        }

        //===============================================================
        public void Dispose()
        {
            // Calling Dispose twice runs CleanUp twice, which frees nothing again because the
            // pointers are cleared afterwards.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
