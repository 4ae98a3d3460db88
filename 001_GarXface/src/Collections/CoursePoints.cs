/*
 * Presents a native course-point list, supplied by the caller and never freed here, as an
 * indexable and editable managed collection. Every read builds a fresh CoursePoint wrapper around
 * the list's own item pointer, so edits made through that wrapper change the list in place. The
 * indexer setter copies a point's contents into the existing slot instead of replacing it. Add and
 * Insert pass the argument's native pointer to the typed list calls, while Count, Remove and Clear
 * go through the generic GxList routines by a pointer cast.
 */
using GarXface4;
using System;
using System.Collections;
using static GarXface4.Native;

namespace GarXface.Collections
{
	internal class CoursePoints : IEnumerable
	{

#region Data
			private unsafe CoursePointList* m_pLst;
#endregion		

#region Constructors
		/// <summary>
		/// The list is borrowed: no ownership is taken and nothing in this class releases it.
		/// </summary>
		public unsafe CoursePoints(CoursePointList *pLst)
		{
			m_pLst = pLst;
		}
		
		/// <summary>
		/// Leaves the list pointer null.
		/// </summary>
		public CoursePoints()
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
		
		public unsafe CoursePoint this[int index]
		{
			get
			{
				if(index >= (int)GxList_Count((GxList*)m_pLst))
				{

				    throw new IndexOutOfRangeException();
				}
				// Built with the pointer constructor, so disposing the returned point leaves the
				// list's item alone.
				return new CoursePoint(CoursePointList_Item(m_pLst, (uint)index));
			}

			set
			{
				if(index >= (int)GxList_Count((GxList*)m_pLst))
				{
					throw new IndexOutOfRangeException();
				}
				// Copies the value's native data into the existing element, so the list keeps its
				// own item and the caller keeps ownership of value.
				CoursePoint_CopyTo(CoursePointList_Item(m_pLst, (uint)index), value.GetInternalPtr());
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
		
		public unsafe void Add(CoursePoint newObject)
		{
			CoursePointList_Add(m_pLst, newObject.GetInternalPtr());
		}
		
		public unsafe void Insert(int index, CoursePoint newObject)
		{
			CoursePointList_Insert(m_pLst, (uint)index, newObject.GetInternalPtr());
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
			private CoursePoints m_pLst;
			
			public Enumerator(CoursePoints pLst)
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
						// Count is checked on each access, so removing items during enumeration
						// makes Current throw rather than read past the end.
						if(i < (int)GxList_Count((GxList*)m_pLst.m_pLst))
						{
							return new CoursePoint(CoursePointList_Item(m_pLst.m_pLst, (uint)i));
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
				return index < (int)GxList_Count((GxList*)(m_pLst.m_pLst));
			}
		}
#endregion
	}
}
