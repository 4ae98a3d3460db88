using System;
using System.Collections;

namespace GarXface.Collections
{
    /// <summary>
    /// Enumerable view over a native route list, in the manner of Waypoints.
    /// </summary>
    unsafe public class Routes : IEnumerable
    {
        private GarXface4.RouteList* m_pLst;

        internal Routes(GarXface4.RouteList* pLst)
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

        public void Add(Route newObject)
        {
            Module1.GarXface4_RouteList_Back(m_pLst, newObject.GetInternalPtr());
        }

        public void Clear()
        {
            Module1.gl((GarXface4.GxList*)m_pLst);
        }

        public class Enumerator : IEnumerator
        {
            int index;
            Routes m_pLst;

            public Enumerator(Routes pLst)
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
                        return new Route(Module1.GarXface4_RouteList_Get(m_pLst.m_pLst, (uint)index));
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
