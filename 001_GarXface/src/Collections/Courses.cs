/*
 * Exposes a native course list, supplied by the caller and not freed here, as a managed collection
 * of Course wrappers. Count, Remove and Clear call the generic GxList routines through a cast,
 * while item access, Add and Insert use the course-specific list calls. Each item read wraps the
 * list's own pointer, so the returned Course is marked as borrowed and its Dispose leaves the
 * native item alone.
 */
using GarXface4;
using System;
using System.Collections;
using static GarXface4.Native;

namespace GarXface.Collections
{
	internal class Courses : IEnumerable
	{
#region Data
		private unsafe CourseList *m_pLst;
#endregion		

#region Constructors
		public unsafe Courses(CourseList *pLst)
		{
			m_pLst = pLst;
		}
		
		public Courses()
		{
		}
#endregion
#region Properties
		public unsafe int Count
		{
			get
			{
				return (int)GxList_Count((GarXface4.GxList*)m_pLst);
			}
		}
		
		public unsafe Course this[int index]
		{
			get
			{
				// The count comes from the native list on each call, so the check reflects items
				// added or removed since the last one.
				if(index >= (int)GxList_Count((GxList*)m_pLst))
				{
					throw new IndexOutOfRangeException() ;
				}
				return new Course(CourseList_Item(m_pLst, (uint)index));
			}
		}
#endregion		
#region Methods

		public unsafe void Remove(int index)
		{
			if(index >= (int)GxList_Count((GxList*)m_pLst))
			{
				throw new IndexOutOfRangeException();
			}
			GxList_Remove((GarXface4.GxList*)m_pLst, (uint)index);
		}
		
		public unsafe void Add(Course newObject)
		{
			CourseList_Add(m_pLst, newObject.GetInternalPtr());
		}
		
		public unsafe void Insert(int index, Course newObject)
		{
			CourseList_Insert(m_pLst, (uint)index, newObject.GetInternalPtr());
		}
		
		public unsafe void Clear()
		{
			GxList_Clear((GarXface4.GxList*)m_pLst);
			
		}
#endregion
#region IEnumerable
		public virtual IEnumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		public class Enumerator : IEnumerator
		{
			private int index = -1;
			private Courses m_pLst;
			
			public Enumerator(Courses pLst)
			{
				m_pLst = pLst;
				index = -1;
			}
			
			public virtual unsafe object Current
			{
				get
				{
					if (index >= 0)
					{
						int i = index;
						if(i < (int)GxList_Count((GxList*)m_pLst.m_pLst))
						{
							return new Course(CourseList_Item(m_pLst.m_pLst, (uint)i));
						}
					}
					throw new InvalidOperationException();
				}
			}
			
			public virtual void Reset()
			{
				index = -1;
			}
			
			public virtual unsafe bool MoveNext()
			{
				index++;
				// The index advances before the bound test, so the first MoveNext lands on item 0
				// and returns false at once on an empty list.
				return index < (int)GxList_Count((GxList*)(m_pLst.m_pLst));
			}
		}
#endregion
	}
}
