/*
 * Wraps a natively allocated list of communication port names so managed code can count, index and
 * enumerate them as strings. The constructor allocates a 24-byte block with the native allocator
 * and runs the native list constructor in it. If construction throws, the finally block frees the
 * raw memory. Refresh asks the native side to rebuild the list. Count, the indexer and the nested
 * enumerator all read the native list on every call, so they reflect the last Refresh. Dispose
 * destroys and frees the list, and a second Dispose finds the pointer null and does nothing.
 */
using GarXface4;
using System;
using System.Collections;
using static GarXface4.Native;

namespace GarXface.Collections
{
	//
	//	Summary:
	//		Connection port names collection class. 
	// Remarks:
	//		Holds the names of the available connection ports.
	public class ComPortNames : IEnumerable, IDisposable
	{
		/// <summary>
		/// Owned native list, set by the constructor and released only by DisposeFields, after
		/// which it is null.
		/// </summary>
		private unsafe GarXface4.ComPortNameList *m_pLst;


#region Constructors
		public unsafe ComPortNames()
		{
			GarXface4.ComPortNameList* pMem = (GarXface4.ComPortNameList*)@new(24);
			bool bConstructed = false;
			GarXface4.ComPortNameList* pNew;
			try
			{
				// If the allocator returns null, the list pointer stays null instead of an
				// exception being raised here.
				pNew = pMem != null ? ComPortNameList_Construct(pMem) : null;
				bConstructed = true;
			}
			finally
			{
				// bConstructed is still false only when the native constructor threw, so the raw
				// block is returned with the same 24-byte size it was allocated with.
				if (!bConstructed)
				{
					delete(pMem, 24);
				}
			}
			m_pLst = pNew;
		}
#endregion
		
#region Helper Methods	
	private unsafe void DisposeFields()
	{
		// The field is cleared before the native teardown, so a repeated Dispose sees null and
		// skips both the destruct and the delete.
		GarXface4.ComPortNameList *p_ToDelete = m_pLst;
		m_pLst = null;
		if (p_ToDelete != null)
		{
			ComPortNameList_Destruct(p_ToDelete);
			delete(p_ToDelete, 24);
		}
	}
#endregion


#region Methods
		public unsafe void Refresh()
		{
			ComPortNameList_Refresh(m_pLst);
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
		
				
		public unsafe string this[int index]
		{
			get
			{
				// The count is read from the native list each time, so with 3 ports index 3
				// throws, even if the list changed since the last call.
				if(index >= (int)GxList_Count((GxList*)m_pLst))
				{
					throw new IndexOutOfRangeException();
				}
			
				// Each call copies the native C string into a new managed string, so the returned
				// value does not change after a later Refresh.
				return new string(GxString_CStr(ComPortNameList_Item(m_pLst, (uint)index)));
			}
		}
#endregion

#region IEnumerable
		public virtual IEnumerator GetEnumerator()
		{
			return new ComPortNamesEnumerator(this);
		}
#endregion

#region IDisposable
		/// <summary>
		/// Native memory is released only on the disposing path; with disposing false nothing is
		/// freed.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if ( disposing )
			{
				DisposeFields();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
#endregion
	
#region IEnumerator
		public class ComPortNamesEnumerator : IEnumerator
		{
			/// <summary>
			/// Starts before the first element, so MoveNext must be called before Current.
			/// </summary>
			private int index = -1;
			private ComPortNames m_pNames;
			
			public ComPortNamesEnumerator(ComPortNames pnames)
			{
				m_pNames = pnames;
				index = -1;
			}
			
			public virtual unsafe object Current
			{
				get
				{
					if (index >= 0)
					{
						int i = index;
						// The count is re-read on each access, so if the list shrinks after a
						// Refresh, Current throws instead of reading past the end.
						if(i < (int)GxList_Count((GxList*)m_pNames.m_pLst))
						{
							return new string(GxString_CStr(ComPortNameList_Item(m_pNames.m_pLst, (uint)i)));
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
				// Increments first, then compares: with 2 names the calls return true, true, false
				// and leave index at 2.
				return index < (int)GxList_Count((GxList*)(m_pNames.m_pLst));
			}
		}

#endregion
	}
}
