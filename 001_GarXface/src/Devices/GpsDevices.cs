/*
 * Managed wrappers for two native GPS device kinds, a COM-port device and a USB device. Each owns
 * one native object and exposes it to the GpsDevice base through GetDevice. Initialize turns the
 * device name into a temporary ANSI string and allocates a raw block of the native size (32 bytes
 * for COM-port, 48 for USB). It builds the device in place with Module1.rg or Module1.rh, then
 * frees the string. CleanUp runs the matching Module1 teardown call, releases the block and clears
 * the pointer; it is reached only through Dispose.
 */
using System;
using System.Runtime.InteropServices;
using GarXface4;
//----------------------------------------------------------------------------
namespace GarXface.Devices
{
    //##########################################################################
    unsafe public class GpsComPortDevice : GpsDevice, IDisposable
    {
        /// <summary>
        /// Null until Initialize succeeds and again after CleanUp. GetDevice hands out this value
        /// cast to the base native type.
        /// </summary>
        GarXface4.GpsComPortDevice* m_pDevice;
        //------------------------------------------------------------
        void
        CleanUp()
        {
            GarXface4.GpsComPortDevice* pCPD = m_pDevice;
            if (pCPD != null)
            {
                Module1.qa(pCPD);
                Module1.delete(pCPD, 32UL);
                m_pDevice = null;
            }
        }
        //------------------------------------------------------------
        internal void
        Initialize(string DeviceName, bool OverLappedIO)
        {
            IntPtr ptr = Marshal.StringToHGlobalAnsi(DeviceName);
            // StringToHGlobalAnsi returns IntPtr.Zero for a null name. In that case no device is
            // created and m_pDevice stays null.
            if (ptr != IntPtr.Zero)
            {
                GarXface4.GpsComPortDevice* pMem = (GarXface4.GpsComPortDevice*)Module1.@new(32UL);
                try
                {
                    // The OverLappedIO flag is passed unchanged to the native constructor.
                    m_pDevice = (pMem != null) ? Module1.rg(pMem, (sbyte*)ptr.ToPointer(), OverLappedIO) : null;
                }
                catch
                {
                    Module1.delete(pMem, 32UL);
                    throw;
                }
                // The ANSI copy is needed only for the constructor call and is released right
                // after it.
                Marshal.FreeHGlobal(ptr);
            }
        }

        //------------------------------------------------------------
        internal override GarXface4.GpsDevice* GetDevice()
        {
            // Lets base-class code work on the device through the common native GpsDevice pointer.
            // Returns null before Initialize or after Dispose.
            return (GarXface4.GpsDevice*)m_pDevice;
        }

        #region IDisposable Members

        //===============================================================
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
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

    //##########################################################################
    unsafe public class GpsUsbDevice : GpsDevice, IDisposable
    {
        GarXface4.GpsUsbDevice* m_pDevice;
        //------------------------------------------------------------
        public GpsUsbDevice(string DeviceName)
        {
            // USB devices are always initialised with OverLappedIO false. The COM-port class has
            // no public constructor here and is set up only through its internal Initialize.
            Initialize(DeviceName, false);
        }
        //------------------------------------------------------------
        void
        CleanUp()
        {
            GarXface4.GpsUsbDevice* pUSB = m_pDevice;
            if (pUSB != null)
            {
                Module1.qy(pUSB);
                Module1.delete(pUSB);
                m_pDevice = null;
            }
        }
        //------------------------------------------------------------
        internal void
        Initialize(string DeviceName, bool OverLappedIO)
        {
            IntPtr ptr = Marshal.StringToHGlobalAnsi(DeviceName);
            if (ptr != IntPtr.Zero)
            {
                // 48-byte block built in place by Module1.rh. If rh throws, the block is deleted
                // and the exception rethrown.
                GarXface4.GpsUsbDevice* pMem = (GarXface4.GpsUsbDevice*)Module1.@new(48UL);
                try
                {
                    m_pDevice = (pMem != null) ? Module1.rh(pMem, (sbyte*)ptr.ToPointer(), OverLappedIO) : null;
                }
                catch
                {
                    Module1.delete(pMem);
                    throw;
                }
                Marshal.FreeHGlobal(ptr);
            }
        }

        //------------------------------------------------------------
        internal override GarXface4.GpsDevice* GetDevice()
        {
            return (GarXface4.GpsDevice*)m_pDevice;
        }

        #region IDisposable Members

        //===============================================================
        protected virtual void Dispose(bool disposing)
        {
            // Dispose(false) frees nothing, so native memory goes away only through an explicit
            // Dispose.
            if (disposing)
            {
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
