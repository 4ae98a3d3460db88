/*
 * Owns a native UsbDeviceNameList, created in the constructor and released by Dispose, and exposes
 * its entries as a read-only, indexable, enumerable set of managed strings. Each read picks an
 * entry with Module1.rx and turns the pointer from Module1.ru into a new managed string. Returned
 * strings are therefore separate objects from the native entries. Refresh hands the list to
 * Module1.ry, and because Count and the indexer always reread the list, they reflect whatever that
 * call leaves behind.
 */
using System;
using System.Collections;
using System.Runtime.ExceptionServices;
using GarXface4;
//----------------------------------------------------------------------------
namespace GarXface.Collections
{
    unsafe public class UsbDeviceNames : IEnumerable, IDisposable
    {
        GarXface4.UsbDeviceNameList* m_pLst;
        //===============================================================
        public UsbDeviceNames()
        {
            // Raw 24-byte block that Module1.rv initialises in place. Its result becomes m_pLst.
            // If rv throws, the block is released and the exception rethrown, so the allocation
            // does not leak.
            GarXface4.UsbDeviceNameList* pMem = (GarXface4.UsbDeviceNameList*)Module1.@new(24UL);
            try
            {
                m_pLst = (pMem != null) ? Module1.rv(pMem) : null;
            }
            catch
            {
                Module1.delete(pMem, 24UL);
                throw;
            }
        }

        //--------------------------------------------------------------------
        void
        CleanUp()
        {
            // The field is cleared before Module1.rw and delete run, so a second CleanUp finds
            // null and frees nothing twice.
            UsbDeviceNameList* pLst = m_pLst;
            if (pLst != null)
            {
                m_pLst = null;
                Module1.rw(pLst);
                Module1.delete(pLst, 24UL);
            }
        }
        //===============================================================
        public int Count
        {
            get { return (int)Module1.fe((GxList*)m_pLst); }
        }

        //===============================================================
        public string this[int index]
        {
            get
            {
                if (index >= (int)Module1.fe((GxList*)m_pLst))
                {
                    throw new IndexOutOfRangeException();
                }

                // A new string is built on every read, even for the same index.
                return new string(Module1.ru(Module1.rx(m_pLst, (uint)index)));
            }
        }

        public void Refresh()
        {
            Module1.ry(m_pLst);
        }

        //===============================================================
        public virtual IEnumerator GetEnumerator()
        {
            return new UsbDeviceNamesEnumerator(this);
        }

        //===============================================================
        protected virtual void Dispose(bool disposing)
        {
            // Only the disposing path releases native memory. With false nothing is freed, so the
            // list goes away only through an explicit Dispose.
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

        public class UsbDeviceNamesEnumerator : System.Collections.IEnumerator
        {
            UsbDeviceNames m_pNames;
            int index;

            //===============================================================
            public UsbDeviceNamesEnumerator(UsbDeviceNames pnames)
            {
                m_pNames = pnames;
                // Starts before the first name. Current throws InvalidOperationException until
                // MoveNext has returned true.
                index = -1;
            }

            //===============================================================
            public virtual object Current
            {
                get
                {
                    if (index >= 0)
                    {
                        int i = index;
                        if (i < (int)Module1.fe((GxList*)m_pNames.m_pLst))
                        {
                            return new string(Module1.ru(Module1.rx(m_pNames.m_pLst, (uint)i)));
                        }
                    }

                    throw new InvalidOperationException();
                }
            }

            //===============================================================
            public virtual void Reset()
            {
                index = -1;
            }

            //===============================================================
            public virtual bool MoveNext()
            {
                index = index + 1;
                // The count is reread on each step, so a Refresh during enumeration changes how
                // many names are visited.
                return index < (int)Module1.fe((GxList*)m_pNames.m_pLst);
            }
        }
    }
}
