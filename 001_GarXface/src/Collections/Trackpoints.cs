/*
 * Presents a native track-point list as an indexable, enumerable managed collection. It keeps only
 * the pointer it was given and sends every count, read, write and edit to Module1 calls on it.
 * Count, the indexer bound and the enumerator all use the same Module1.fe value, so changes made
 * through Remove, Insert, Add or Clear show in each of them at once. Elements come back as new
 * Trackpoint objects built with the internal constructor, so disposing them releases nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace GarXface.Collections
{
    unsafe public class Trackpoints : IEnumerable
    {
        /// <summary>
        /// Borrowed list pointer; the parameterless constructor leaves it null.
        /// </summary>
        private GarXface4.TrackpointList* m_pLst;

        unsafe internal Trackpoints(GarXface4.TrackpointList* pLst)
        {
            m_pLst = pLst;
        }

        internal Trackpoints()
        {

        }

        #region Properties

        public int Count
        {
            get
            {
                return (int)Module1.fe((GarXface4.GxList*)m_pLst);
            }
        }

        public Trackpoint this[int index]
        {
            get
            {
                if (index >= (int)Module1.fe((GarXface4.GxList*)m_pLst))
                {
                    throw new IndexOutOfRangeException();
                }
                // Each read wraps the pointer from oh in a new Trackpoint, so two reads of one
                // index give two distinct objects; compare their contents, not references.
                return new Trackpoint(Module1.oh(m_pLst, (uint)index));
            }
            set
            {
                if (index >= (int)Module1.fe((GarXface4.GxList*)m_pLst))
                {
                    throw new IndexOutOfRangeException();
                }
                // The slot stays where it is; ib receives the slot's element pointer and then the
                // value's native pointer.
                Module1.ib(Module1.oh(m_pLst, (uint)index), value.GetInternalPtr());
            }
        }

        #endregion

        #region Methods

        public void Remove( int index )
        {
            Module1.gk((GarXface4.GxList*)m_pLst, (uint)index);
        }

        public void Insert(int index, Trackpoint newObject)
        {
            Module1.og(m_pLst, (uint)index, newObject.GetInternalPtr());
            return;
        }

        public void Add(Trackpoint newObject)
        {
            Module1.of(m_pLst, newObject.GetInternalPtr());
            return;
        }

        public void Clear()
        {
            Module1.gl((GarXface4.GxList*)m_pLst);
        }

        /// <summary>
        /// Walks by position from -1 and reads the count again on every step instead of taking a
        /// snapshot, so edits made during the loop change where it stops.
        /// </summary>
        public class Enumerator : IEnumerator
        {
            #region Attributes

            int index;
            Trackpoints m_pLst;

            #endregion

            #region Constructors/Deconstructors

            public Enumerator(Trackpoints pLst)
            {
                m_pLst = pLst;
                index = -1;
            }

            #endregion

            #region IEnumerator Members

            public virtual object Current
            {
                get
                {
                    // With three elements, MoveNext sets index to 0, 1 and 2 returning true, then
                    // to 3 returning false; Current throws InvalidOperationException at -1 and at
                    // 3.
                    if (index >= 0)
                    {
                        int k = index;
                        if (k < (int)Module1.fe((GarXface4.GxList*)m_pLst.m_pLst))
                        {
                            return new Trackpoint(Module1.oh(m_pLst.m_pLst, (uint)k));
                        }
                    }
                    throw new InvalidOperationException();
                }
            }

            public virtual void Reset()
            {
                index = -1;
            }

            public virtual bool MoveNext()
            {
                index++;
                return (index < (int)Module1.fe((GarXface4.GxList*)m_pLst.m_pLst)) ? true : false;
            }
            #endregion
        }

        #endregion

        #region IEnumerable Members

        public virtual IEnumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        #endregion
    }
}
