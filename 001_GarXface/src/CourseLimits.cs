/*
 * Wraps the native record of course capacity limits and exposes the maximum numbers of courses,
 * course points, laps and track points as read-only values. Like the other wrappers, it either
 * borrows a native pointer or allocates 32 bytes and constructs its own record. m_bCreatedInternal
 * records which case applies, so that only owned memory is destructed and freed. CopyTo and Clone
 * copy the native contents from this instance into another one.
 */
using System;
using static GarXface4.Native;

namespace GarXface
{
	internal class CourseLimits : ICloneable, IDisposable
	{

#region Data
		private unsafe GarXface4.CourseLimits *m_pCourseLimits;

		private bool m_bCreatedInternal;
#endregion		
#region ConstructionLayer
		public unsafe CourseLimits(GarXface4.CourseLimits *pCourseLimits)
		{
			m_pCourseLimits = pCourseLimits;
			m_bCreatedInternal = true;
		}


		public unsafe CourseLimits()
		{
			GarXface4.CourseLimits* pMem = (GarXface4.CourseLimits*)@new(32);
			bool bConstructed = false;
			GarXface4.CourseLimits* pNew;
			try
			{
				pNew = pMem != null ? CourseLimits_Construct(pMem) : null;
				bConstructed = true;
			}
			finally
			{
				if (!bConstructed)
				{
					delete(pMem);
				}
			}
			m_pCourseLimits = pNew;
			m_bCreatedInternal = false;
		}


#endregion

#region DestructionLayer
		private unsafe void DestroySelf()
		{ 
			if (!m_bCreatedInternal)
			{
				GarXface4.CourseLimits *p_ToDelete = m_pCourseLimits;
				if (p_ToDelete != null)
				{
					CourseLimits_Destruct(p_ToDelete);
					delete(p_ToDelete);
					// Nulling after the free makes a second Dispose a no-op.
					m_pCourseLimits = null;
				}
			}
		}
#endregion

#region Methods
		public unsafe void CopyTo(CourseLimits other)
		{
			// The native copy takes the destination first and the source second, so this object's
			// values overwrite those of other.
			CourseLimits_CopyTo(other.m_pCourseLimits, m_pCourseLimits);
		}

		public unsafe virtual object Clone()
		{
			CourseLimits ret = new CourseLimits();
			// Copies into a newly owned instance, so the clone does not depend on a borrowed
			// source and its holder must dispose it.
			CourseLimits_CopyTo(ret.m_pCourseLimits, m_pCourseLimits);
			return ret;
		}
#endregion

#region Properties
		public unsafe uint MaxCourseLaps
		{
			get
			{
				// Read-only: these limits come from the native record and cannot be set through
				// this wrapper.
				return CourseLimits_MaxCourseLaps(m_pCourseLimits);
			}
		}
		
		public unsafe uint MaxCoursePoints
		{
			get
			{
				return CourseLimits_MaxCoursePoints(m_pCourseLimits);
			}
		}
		
		public unsafe uint MaxCourses
		{
			get
			{
				return CourseLimits_MaxCourses(m_pCourseLimits);
			}
		}
		
		public unsafe uint MaxCourseTrackPoints
		{
			get
			{
				return CourseLimits_MaxCourseTrackPoints(m_pCourseLimits);
			}
		}
#endregion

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
		internal unsafe GarXface4.CourseLimits* GetInternalPtr()
		{
			return m_pCourseLimits;
		}

	}
}
