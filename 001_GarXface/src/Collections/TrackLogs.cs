using System;
using System.Collections;

namespace GarXface.Collections
{
    /// <summary>
    /// Enumerable view over a native track log list, in the manner of Waypoints.
    /// </summary>
    unsafe public class TrackLogs : IEnumerable
    {
        private GarXface4.TrackLogList* m_pLst;

        internal TrackLogs(GarXface4.TrackLogList* pLst)
        {
            m_pLst = pLst;
        }

        #region Properties

        public int Count
        {
            get
            {
                return (int)Module1.fe((GarXface4.GxList*)m_pLst);
            }
        }

        #endregion
        #region Methods

        public void Add(TrackLog newObject)
        {
            Module1.GarXface4_TrackLogList_Back(m_pLst, newObject.GetInternalPtr());
        }

        public void Clear()
        {
            Module1.gl((GarXface4.GxList*)m_pLst);
        }

        public class Enumerator : IEnumerator
        {
            int index;
            TrackLogs m_pLst;

            public Enumerator(TrackLogs pLst)
            {
                m_pLst = pLst;
                index = -1;
            }

            public virtual object Current
            {
                get
                {
                    if (index >= 0 && index < (int)Module1.fe((GarXface4.GxList*)m_pLst.m_pLst))
                    {
                        return new TrackLog(Module1.GarXface4_TrackLogList_Get(m_pLst.m_pLst, (uint)index));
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
                return index < (int)Module1.fe((GarXface4.GxList*)m_pLst.m_pLst);
            }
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
