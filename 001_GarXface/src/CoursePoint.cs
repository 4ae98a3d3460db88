/*
 * Wraps a single native course point and exposes its name, its course index, its track-point time
 * and its point type. An instance built from a pointer borrows it. The parameterless constructor
 * allocates 40 bytes, constructs in place and makes the instance responsible for freeing that
 * block. The CoursePoints collection hands out borrowed wrappers and calls GetInternalPtr to copy
 * or add points. CopyTo copies native contents into another point, and Clone copies them into a
 * new owned instance.
 */
using System;
using System.Runtime.InteropServices;
using GarXface4;
using static GarXface4.Native;

namespace GarXface
{
	internal class CoursePoint : ICloneable, IDisposable
	{
		#region Data
		private unsafe GarXface4.CoursePoint *m_pCourse;

		private bool m_bCreatedInternal;
		#endregion		

#region Constructors

		public unsafe CoursePoint(GarXface4.CoursePoint *pCourse)
		{
			m_pCourse = pCourse;
			m_bCreatedInternal = true;
		}

		public unsafe CoursePoint()
		{
			GarXface4.CoursePoint* pMem = (GarXface4.CoursePoint*)@new(40);
			bool bConstructed = false;
			GarXface4.CoursePoint* pNew;
			try
			{
				pNew = pMem != null ? CoursePoint_Construct(pMem) : null;
				bConstructed = true;
			}
			finally
			{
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
			if (!m_bCreatedInternal)
			{
				GarXface4.CoursePoint *p_ToDelete = m_pCourse;
				// The field is cleared before the teardown, so a repeated Dispose of an owned
				// point does nothing.
				m_pCourse = null;
				if (p_ToDelete != null)
				{
					CoursePoint_Destruct(p_ToDelete);
					delete(p_ToDelete);
				}
			}
			
		}
#endregion

#region Methods
		public override unsafe string ToString()
		{
			return new string(Xface_GetCoursePointName(m_pCourse));
		}

		public unsafe void CopyTo(CoursePoint other)
		{
			// Destination first, source second: this point's fields overwrite those of other.
			CoursePoint_CopyTo(other.m_pCourse, m_pCourse);
		}

		public virtual unsafe object Clone()
		{
			CoursePoint ret = new CoursePoint();
			CoursePoint_CopyTo(ret.m_pCourse, m_pCourse);
			return ret;
		}
#endregion

#region Properties
		public unsafe string Name
		{
			set
			{
				// A null name converts to IntPtr.Zero and leaves the native name unchanged; the
				// unmanaged copy is freed right after the setter call.
				IntPtr pName = Marshal.StringToHGlobalAnsi(value);
				if (pName != IntPtr.Zero)
				{
					Xface_SetCoursePointName(m_pCourse, (sbyte*)(void*)pName);
					Marshal.FreeHGlobal(pName);
				}
			}
			get
			{
				return new string(Xface_GetCoursePointName(m_pCourse));
			}
		}
		
		public unsafe uint CourseIndex
		{
			get
			{
				return Xface_GetCoursePointCourseIndex(m_pCourse);
			}
			set
			{
				Xface_SetCoursePointCourseIndex(m_pCourse, value);
			}
		}
		
		public unsafe uint TrackPointTime
		{
			get
			{
				return Xface_GetCoursePointTrackPointTime(m_pCourse);
			}
			set
			{
				Xface_SetCoursePointTrackPointTime(m_pCourse, value);
			}
		}
		
		/// <summary>
		/// Managed mirror of the native point-type enum; the property casts between the two by
		/// numeric value, so reordering members here would change which native type each one maps
		/// to.
		/// </summary>
		public enum CoursePointTypes
		{			
			Generic,
			Summit,
			Valley,
			Water,
			Food,
			Danger,
			Left,
			Right,
			Straight,
			FirstAide,
			FourthCategory,
			ThirdCategory,
			SecondCategory,
			FirstCategory,
			HorsCategory,
			Sprint
		}
		
		public unsafe CoursePointTypes CoursePointType
		{
			get
			{
				// A native value outside this enum's range still casts and yields an unnamed
				// CoursePointTypes value rather than an exception.
				return (CoursePointTypes)Xface_GetCoursePointType(m_pCourse);
			}
			set
			{
				Xface_SetCoursePointType(m_pCourse, (GarXface4.CoursePoint.CoursePointTypes)value);
			}
		}
#endregion

		internal unsafe GarXface4.CoursePoint* GetInternalPtr()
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
