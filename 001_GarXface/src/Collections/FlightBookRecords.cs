/*
 * Wraps a native FlightBookRecordList pointer as an indexable, enumerable managed collection.
 * Every member forwards to Module1 calls on m_pLst, casting it to GxList* for the count, removal
 * and clearing calls. The wrapper holds the pointer but never frees the list. Each item it hands
 * out is a new FlightBookRecord wrapper built with the internal constructor, so disposing one
 * leaves the element alone, and reading one index twice gives two distinct wrappers over the same
 * element.
 */
using System;
using System.Collections;
using GarXface4;
//----------------------------------------------------------------------------
namespace GarXface.Collections
{
    //##########################################################################
    unsafe public class FlightBookRecords : System.Collections.IEnumerable
    {
        /// <summary>
        /// Native list that this collection reads and writes. The creator supplies it
        /// (Gps.FlightBookRecords passes the pointer returned by Module1.iz), and nothing here
        /// releases it.
        /// </summary>
        FlightBookRecordList* m_pLst;
        //===============================================================
        internal FlightBookRecords(FlightBookRecordList* pLst)
        {
            m_pLst = pLst;
        }

        //===============================================================
        internal FlightBookRecords()
        {
        }


        //===============================================================
        public int Count
        {
            get { return (int)Module1.fe((GxList*)m_pLst); }
        }


        //===============================================================
        public FlightBookRecord this[int index]
        {
            get
            {
                // The count is read again on every access, so the check uses the current size.
                // With three records, index 3 throws System.IndexOutOfRangeException before
                // Module1.jl is reached.
                if (index >= (int)Module1.fe((GxList*)m_pLst))
                {
                    throw new IndexOutOfRangeException();
                }

                // The wrapper comes from the internal constructor, so it is a non-owning view of
                // the list element.
                return new FlightBookRecord(Module1.jl(m_pLst, (uint)index));
            }

            set
            {
                if (index >= (int)Module1.fe((GxList*)m_pLst))
                {
                    throw new IndexOutOfRangeException();
                }

                // Writes the record behind value into the existing element through Module1.pq, the
                // same call Clone uses to fill a fresh record. The caller's object keeps its own
                // native record and is not itself stored in the list.
                Module1.pq(Module1.jl(m_pLst, (uint)index), value.GetInternalPtr());
            }
        }

        //===============================================================
        public void Remove(int index)
        {
            if (index >= (int)Module1.fe((GxList*)m_pLst))
            {
                throw new IndexOutOfRangeException();
            }

            Module1.gk((GxList*)m_pLst, (uint)index);
        }

        //===============================================================
        public void Add(FlightBookRecord newObject)
        {
            Module1.jj(m_pLst, newObject.GetInternalPtr());
        }

        //===============================================================
        public void Insert(int index, FlightBookRecord newObject)
        {
            Module1.jk(m_pLst, (uint)index, newObject.GetInternalPtr());
        }

        //===============================================================
        public void Clear()
        {
            Module1.gl((GxList*)m_pLst);
        }


        //===============================================================
        public virtual IEnumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        //=======================================================================
        public class Enumerator : IEnumerator
        {
            FlightBookRecords m_pLst;
            int index;

            //===============================================================
            public Enumerator(FlightBookRecords pLst)
            {
                m_pLst = pLst;
                // -1 places the enumerator before the first element, so Current throws until
                // MoveNext has been called once.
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
                        // The count is reread here and in MoveNext, so if elements are removed
                        // during enumeration, Current throws InvalidOperationException instead of
                        // reading past the end.
                        if (i < (int)Module1.fe((GxList*)m_pLst.m_pLst))
                        {
                            return new FlightBookRecord(Module1.jl(m_pLst.m_pLst, (uint)i));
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
                // Advances first and then compares, so on an empty list the first call returns
                // false and leaves index at 0.
                return index < (int)Module1.fe((GxList*)m_pLst.m_pLst);
            }
        }
    }
}
