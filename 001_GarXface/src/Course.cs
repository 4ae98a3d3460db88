/*
 * Wraps one native course record, which is either borrowed from a native list or allocated and
 * owned by this object. m_bCreatedInternal records which: the pointer constructor sets it true,
 * and the parameterless constructor, which allocates 40 bytes and constructs in place, sets it
 * false. DestroySelf destructs and frees only owned memory, so wrappers handed out by collections
 * can be disposed without touching their list. The name and index properties read and write
 * straight through to the native object.
 */
using System;
using System.Runtime.InteropServices;
using GarXface4;
using static GarXface4.Native;

namespace GarXface
{
	internal partial class Course : ICloneable, IDisposable
	{

#region Data
		private unsafe GarXface4.Course *m_pCourse;

		/// <summary>
		/// True when the native course belongs to someone else; false when this instance allocated
		/// it and must free it.
		/// </summary>
		private bool m_bCreatedInternal;
#endregion		
#region ConstructionLayer

		public unsafe Course(GarXface4.Course *pCourse)
		{
			m_pCourse = pCourse;
			m_bCreatedInternal = true;
		}

		public unsafe Course()
		{
			GarXface4.Course* pMem = (GarXface4.Course*)@new(40);
			bool bConstructed = false;
			GarXface4.Course* pNew;
			try
			{
				pNew = pMem != null ? Course_Construct(pMem) : null;
				bConstructed = true;
			}
			finally
			{
				// Frees the raw block only when Course_Construct threw.
				if (!bConstructed)
				{
					delete(pMem);
				}
			}
			m_pCourse = pNew;
			m_bCreatedInternal = false;
		}


#endregion

#region DestructionLayer
		private unsafe void DestroySelf()
		{ 
			// Borrowed pointers are left untouched on dispose.
			if (!m_bCreatedInternal)
			{
				GarXface4.Course *p_ToDelete = m_pCourse;
				if (p_ToDelete != null)
				{
					Course_Destruct(p_ToDelete);
					delete(p_ToDelete);
					m_pCourse = null;
				}
			}
		}
#endregion

#region Methods
		public override unsafe string ToString()
		{
			return new string(Xface_GetCourseName(m_pCourse));
		}

		public virtual object Clone()
		{
			// Clone always produces an owning copy, even from a borrowed wrapper, so the result
			// must be disposed separately.
			Course ret = new Course();
			CopyTo(ret);
			return ret;
		}
#endregion

#region Properties
		public unsafe string CourseName
		{
			set
			{
				// A null value yields IntPtr.Zero and leaves the name unchanged; otherwise the
				// ANSI copy is freed right after the native setter returns.
				IntPtr pTrackName = Marshal.StringToHGlobalAnsi(value);
				if (pTrackName != IntPtr.Zero)
				{
					Xface_SetCourseName(m_pCourse, (sbyte*)(void*)pTrackName);
					Marshal.FreeHGlobal(pTrackName);
				}
			}
			get
			{
				return new string(Xface_GetCourseName(m_pCourse));
			}
		}
		
		public unsafe uint Index
		{
			get
			{
				return Xface_GetCourseIndex(m_pCourse);
			}
			set
			{
				Xface_SetCourseIndex(m_pCourse, value);
			}
		}
		
		public unsafe uint TrackIndex
		{
			get
			{
				return Xface_GetCourseTrackIndex(m_pCourse);
			}
			set
			{
				Xface_SetCourseIndex(m_pCourse, value);
			}
		}
#endregion


		internal unsafe GarXface4.Course* GetInternalPtr()
		{
			return m_pCourse;
		}

    #region IDisposable
    protected virtual void Dispose(bool disposing)
		{
			if ( disposing )
			{
				DestroySelf();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	    #endregion
	}
}
