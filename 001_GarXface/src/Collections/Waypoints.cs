/*
 * Presents a native waypoint list as an indexable, enumerable managed collection. It keeps only
 * the pointer it was given and passes every count, read, write and edit to Module1 calls on it.
 * Count, the index bounds and the enumerator share the same Module1.fe value, so edits show in
 * each of them at once. Elements come back as new Waypoint objects made by the internal
 * constructor, so their Dispose releases nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace GarXface.Collections
{
    unsafe public class Waypoints : IEnumerable
    {
        /// <summary>
        /// Borrowed list pointer; the parameterless constructor leaves it null.
        /// </summary>
        private GarXface4.WaypointList* m_pLst;

        unsafe internal Waypoints(GarXface4.WaypointList* pLst)
        {
            m_pLst = pLst;
        }

        internal Waypoints()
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

        public Waypoint this[int index]
        {
            get
            {
                if (index >= (int)Module1.fe((GarXface4.GxList*)m_pLst))
                {
                    throw new IndexOutOfRangeException();
                }
                // A new wrapper is made on each read, so two reads of one index give distinct
                // objects over whatever hp returns.
                return new Waypoint(Module1.hp(m_pLst, (uint)index));
            }
            set
            {
                if (index >= (int)Module1.fe((GarXface4.GxList*)m_pLst))
                {
                    throw new IndexOutOfRangeException();
                }
                // kt gets the slot's pointer first and the value's pointer second, the same
                // target-first order that Waypoint.CopyTo uses.
                Module1.kt(Module1.hp(m_pLst, (uint)index), value.GetInternalPtr());
            }
        }

        #endregion
        #region Methods

        public void Remove( int index )
        {
            // Rejects an index at or past Count before gk is called.
            if (index >= (int)Module1.fe((GarXface4.GxList*)m_pLst))
            {
                throw new IndexOutOfRangeException();
            }
            Module1.gk((GarXface4.GxList*)m_pLst, (uint)index);
        }

        public void Add(Waypoint newObject)
        {
            Module1.hn(m_pLst, newObject.GetInternalPtr());
            return;
        }

        public void Insert(int index, Waypoint newObject)
        {
            Module1.ho(m_pLst, (uint)index, newObject.GetInternalPtr());
            return;
        }

        public void Clear()
        {
            Module1.gl((GarXface4.GxList*)m_pLst);
        }

        /// <summary>
        /// Starts at -1 and reads the count again on each step rather than copying it once.
        /// </summary>
        public class Enumerator : IEnumerator
        {
            #region Attributes

            int index;
            Waypoints m_pLst;

            #endregion

            #region Constructors/Deconstructors

            public Enumerator(Waypoints pLst)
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
                    // Current throws InvalidOperationException before the first MoveNext and after
                    // MoveNext has returned false; for two waypoints, index goes to 0 and 1 with
                    // true, then to 2 with false.
                    if( index >= 0 )
                    {
                        int k = index;
                        if (k < (int)Module1.fe((GarXface4.GxList*)m_pLst.m_pLst))
                        {
                            return new Waypoint(Module1.hp(m_pLst.m_pLst, (uint)k));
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
