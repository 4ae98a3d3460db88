/*
 * Wraps a native fitness user profile and its nested activity, heart-rate-zone and speed-zone
 * records, with properties that read and write the native fields directly. Every class follows one
 * ownership pattern: a pointer constructor borrows memory owned elsewhere and sets
 * m_bCreatedInternal. The parameterless constructor allocates a fixed-size block (64, 128, 8 or 16
 * bytes), constructs in place and frees the block with that same size if construction throws.
 * DestroySelf releases only owned memory and then nulls the pointer, so repeated Dispose calls do
 * nothing. The activity and zone constructors are internal, so only this assembly creates them.
 */
using GarXface4;
using System;
using System.Runtime.InteropServices;
using static GarXface4.Native;

namespace GarXface
{
	public partial class FitnessUserProfile : ICloneable, IDisposable
	{
		#region Data
		/// <summary>
		/// Native profile, owned by this object only when m_bCreatedInternal is false.
		/// </summary>
		private unsafe GarXface4.FitnessUserProfile *m_pProfile;
		/// <summary>
		/// True for profiles wrapped from an existing native pointer, which DestroySelf must leave
		/// alone.
		/// </summary>
		private bool m_bCreatedInternal;
		#endregion	
		#region Constructors
		public unsafe FitnessUserProfile()
		{
			GarXface4.FitnessUserProfile* pMem = (GarXface4.FitnessUserProfile*)@new(64);
			bool bConstructed = false;
			GarXface4.FitnessUserProfile* pNew;
			try
			{
				// A null allocation leaves m_pProfile null instead of throwing.
				pNew = pMem != null ? FitnessUserProfile_Construct(pMem) : null;
				bConstructed = true;
			}
			finally
			{
				// Reached only when FitnessUserProfile_Construct threw; the raw block is returned
				// with the 64-byte size it was allocated with.
				if (!bConstructed)
				{
					delete(pMem, 64);
				}
			}
			m_pProfile = pNew;
			m_bCreatedInternal = false;
		}
		
		//  
		//  Summary:
		// 			For Internal Use Only.
		// 
		internal unsafe FitnessUserProfile(GarXface4.FitnessUserProfile *pProfile)
		{
			m_pProfile = pProfile;
			// Marks the pointer as borrowed, so Dispose never frees memory that belongs to another
			// owner.
			m_bCreatedInternal = true;
		}

		#endregion
		    /// <summary>
		    /// Hands the raw pointer to native calls made by other wrappers; for an owned profile
		    /// it becomes null after Dispose.
		    /// </summary>
		    internal unsafe GarXface4.FitnessUserProfile *GetInternalPtr()
			{
				return m_pProfile;
			}

	    #region Helper Methods
		private unsafe void DestroySelf()
		{ 
			GarXface4.FitnessUserProfile *p_ToDelete = m_pProfile;
			// Both tests are needed: a null pointer means the profile was already disposed or
			// never allocated, and a borrowed pointer belongs to another owner.
			if (p_ToDelete != null && !m_bCreatedInternal)
			{
				FitnessUserProfile_Destruct(p_ToDelete);
				// The size passed to delete matches the 64 bytes allocated in the constructor.
				delete(p_ToDelete, 64);
				m_pProfile = null;
			}
		}
	    #endregion

		#region Methods
		public override string ToString()
		{
			return null;
		}
		public unsafe void CopyTo(FitnessUserProfile other)
		{
			// Destination first, source second, so this profile's fields overwrite those of other.
			FitnessUserProfile_CopyTo(other.m_pProfile, m_pProfile);
		}

		public virtual unsafe object Clone()
		{
			// Allocates a new owned profile and copies into it, so the clone outlives a borrowed
			// source and needs its own Dispose.
			FitnessUserProfile ret = new FitnessUserProfile();
			FitnessUserProfile_CopyTo(ret.m_pProfile, m_pProfile);
			return ret;
		}
		#endregion
		public enum GenderTypes
		{
			/// <summary>
			/// The Gender setter casts these by numeric value to the native enum, so female is 0
			/// and male is 1.
			/// </summary>
			female, male
		}

		/// <summary>
		/// Day, month and year are separate native fields set one at a time; the wrapper does not
		/// check that they form a valid date.
		/// </summary>
		public unsafe uint BirthDay
		{
			get
			{
				return FitnessUserProfile_BirthDay(m_pProfile);
			}
			set
			{
				FitnessUserProfile_SetBirthDay(m_pProfile, value);
			}
		}
		
		public unsafe uint BirthMonth
		{
			get
			{
				return FitnessUserProfile_BirthMonth(m_pProfile);
			}
			set
			{
				FitnessUserProfile_SetBirthMonth(m_pProfile, value);
			}
		}
		
		public unsafe uint BirthYear
		{
			get
			{
				return FitnessUserProfile_BirthYear(m_pProfile);
			}
			set
			{
				FitnessUserProfile_SetBirthYear(m_pProfile, value);
			}
		}
		
		public unsafe GenderTypes Gender
		{
            set
            {
                FitnessUserProfile_SetGender(m_pProfile, (GarXface4.FitnessUserProfile.GenderTypes)value);
            }
        }
		
		public unsafe float UsersWeight
		{
			get
			{
				return FitnessUserProfile_UsersWeight(m_pProfile);
			}
			set
			{
				FitnessUserProfile_SetUsersWeight(m_pProfile, value);
			}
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

public partial class FitnessUserProfile
{

	public
		partial class Activity : ICloneable, IDisposable
		{
			public const uint MaxActivities = 3;
			public const uint Running = 0;
			public const uint Biking = 1;
			public const uint Other = 2;
			/// <summary>
			/// Fixed counts given to callers; nothing in this class checks values against them.
			/// </summary>
			public const uint MaxHeartRateZones = 5;
			public const uint MaxSpeedZones = 10;
#region Data
			/// <summary>
			/// Native activity record, owned only when it was created by the parameterless
			/// constructor.
			/// </summary>
			private unsafe GarXface4.FitnessUserProfile.Activity *m_pActivity;
			private bool m_bCreatedInternal;

#endregion		
#region ConstructionLayer
			/// <summary>
			/// Borrows pActivity; disposing this wrapper leaves the record to its owner.
			/// </summary>
			internal unsafe Activity(GarXface4.FitnessUserProfile.Activity *pActivity)
			{
				m_pActivity = pActivity;
				m_bCreatedInternal = true;
			}

			internal unsafe Activity()
			{
				// A 128-byte block; the same size is passed to delete on failure and in
				// DestroySelf.
				GarXface4.FitnessUserProfile.Activity* pMem = (GarXface4.FitnessUserProfile.Activity*)@new(128);
				bool bConstructed = false;
				GarXface4.FitnessUserProfile.Activity* pNew;
				try
				{
					pNew = pMem != null ? FitnessUserProfile_Activity_Construct(pMem) : null;
					bConstructed = true;
				}
				finally
				{
					if (!bConstructed)
					{
						delete(pMem, 128);
					}
				}
				m_pActivity = pNew;
				m_bCreatedInternal = false;
			}

			internal unsafe GarXface4.FitnessUserProfile.Activity* GetInternalPtr()
			{
				return m_pActivity;
			}

#endregion

#region DestructionLayer
			private unsafe void DestroySelf()
			{ 
				GarXface4.FitnessUserProfile.Activity *p_ToDelete = m_pActivity;
				if (p_ToDelete != null && !m_bCreatedInternal)
				{
					// Destructs, then frees the owned 128-byte block; the field is nulled
					// afterwards, so a second Dispose skips this.
					FitnessUserProfile_Activity_Destruct(p_ToDelete);
					delete(p_ToDelete, 128);
					m_pActivity = null;
				}
			}
#endregion
				
#region Methods
			public override string ToString()
			{
				return null;
			}

#endregion

#region Properties

			public unsafe float MaxHeartRate
			{
				get
				{
					// Reads the native field directly, so there is no managed copy to keep in
					// sync.
					return FitnessUserProfile_Activity_MaxHeartRate(m_pActivity);
				}
				set
				{
					FitnessUserProfile_Activity_SetMaxHeartRate(m_pActivity, value);
				}
			}
			
			public unsafe float GearWeight
			{
				get
				{
					return FitnessUserProfile_Activity_ActivityGearWeight(m_pActivity);
				}
				set
				{
					FitnessUserProfile_Activity_SetActivityGearWeight(m_pActivity, value);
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

			public
				partial class HeartRateZone : ICloneable, IDisposable
                {
#region Data
					/// <summary>
					/// Native zone record, borrowed when wrapped from a pointer and owned when
					/// allocated here.
					/// </summary>
					private unsafe GarXface4.FitnessUserProfile.Activity.HeartRateZone *m_pHeartRateZone;
			        private bool m_bCreatedInternal;

#endregion		
#region ConstructionLayer
					internal unsafe HeartRateZone(GarXface4.FitnessUserProfile.Activity.HeartRateZone *pPHeartRateRone)
					{
						// Borrowed zone: Dispose on this wrapper will not free it.
						m_pHeartRateZone = pPHeartRateRone;
						m_bCreatedInternal = true;
					}

					internal unsafe HeartRateZone()
					{
						// An 8-byte block constructed in place and freed with the same size if
						// construction throws.
						GarXface4.FitnessUserProfile.Activity.HeartRateZone* pMem = (GarXface4.FitnessUserProfile.Activity.HeartRateZone*)@new(8);
						bool bConstructed = false;
						GarXface4.FitnessUserProfile.Activity.HeartRateZone* pNew;
						try
						{
							pNew = pMem != null ? FitnessUserProfile_Activity_HeartRateZone_Construct(pMem) : null;
							bConstructed = true;
						}
						finally
						{
							if (!bConstructed)
							{
								delete(pMem, 8);
							}
						}
						m_pHeartRateZone = pNew;
						m_bCreatedInternal = false;
					}

#endregion

#region DestructionLayer
					private unsafe void DestroySelf()
					{ 
						GarXface4.FitnessUserProfile.Activity.HeartRateZone *p_ToDelete = m_pHeartRateZone;
						if (p_ToDelete != null && !m_bCreatedInternal)
						{
							// Owned zones are freed with the same 8-byte size they were allocated
							// with, and the field is then cleared.
							delete(p_ToDelete, 8);
							m_pHeartRateZone = null;
						}
					}
#endregion

#region Properties
					internal unsafe GarXface4.FitnessUserProfile.Activity.HeartRateZone* GetInternalPtr()
					{
						return m_pHeartRateZone;
					}

					/// <summary>
					/// High and low bounds are stored independently; the wrapper does not enforce
					/// that low is at most high.
					/// </summary>
					public unsafe uint HighHeartRate
					{
						get
						{
							return FitnessUserProfile_Activity_HeartRateZone_HighHeartRate(m_pHeartRateZone);
						}
						set
						{
							FitnessUserProfile_Activity_HeartRateZone_SetHighHeartRate(m_pHeartRateZone, value);
						}
					}
					
					public unsafe uint LowHeartRate
					{
						get
						{
							return FitnessUserProfile_Activity_HeartRateZone_LowHeartRate(m_pHeartRateZone);
						}
						set
						{
							FitnessUserProfile_Activity_HeartRateZone_SetLowHeartRate(m_pHeartRateZone, value);
						}
					}
#endregion


	    #region IDisposable
		/// <summary>
		/// Only the disposing path releases owned memory.
		/// </summary>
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

			public
				partial class SpeedZone : ICloneable, IDisposable
                {
#region Data
					private unsafe GarXface4.FitnessUserProfile.Activity.SpeedZone *m_pSpeedZone;
			        private bool m_bCreatedInternal;

#endregion		
#region ConstructionLayer
					internal unsafe SpeedZone(GarXface4.FitnessUserProfile.Activity.SpeedZone *pPSpeedRone)
					{
						// Borrowed zone: Dispose on this wrapper will not free it.
						m_pSpeedZone = pPSpeedRone;
						m_bCreatedInternal = true;
					}

					internal unsafe SpeedZone()
					{
						// A 16-byte block constructed in place and freed with the same size on
						// failure or on dispose.
						GarXface4.FitnessUserProfile.Activity.SpeedZone* pMem = (GarXface4.FitnessUserProfile.Activity.SpeedZone*)@new(16);
						bool bConstructed = false;
						GarXface4.FitnessUserProfile.Activity.SpeedZone* pNew;
						try
						{
							pNew = pMem != null ? FitnessUserProfile_Activity_SpeedZone_Construct(pMem) : null;
							bConstructed = true;
						}
						finally
						{
							if (!bConstructed)
							{
								delete(pMem, 16);
							}
						}
						m_pSpeedZone = pNew;
						m_bCreatedInternal = false;
					}

#endregion
#region DestructionLayer
					private unsafe void DestroySelf()
					{ 
						GarXface4.FitnessUserProfile.Activity.SpeedZone *p_ToDelete = m_pSpeedZone;
						if (p_ToDelete != null && !m_bCreatedInternal)
						{
							// Destruct before delete, then null the field so a second Dispose is
							// skipped.
							FitnessUserProfile_Activity_SpeedZone_Destruct(p_ToDelete);
							delete(p_ToDelete, 16);
							m_pSpeedZone = null;
						}
					}
#endregion

#region Properties
					internal unsafe GarXface4.FitnessUserProfile.Activity.SpeedZone* GetInternalPtr()
					{
						return m_pSpeedZone;
					}

					public unsafe float HighSpeed
					{
						get
						{
							return FitnessUserProfile_Activity_SpeedZone_HighSpeed(m_pSpeedZone);
						}
						set
						{
							FitnessUserProfile_Activity_SpeedZone_SetHighSpeed(m_pSpeedZone, value);
						}
					}
					
					public unsafe float LowSpeed
					{
						get
						{
							return FitnessUserProfile_Activity_SpeedZone_LowSpeed(m_pSpeedZone);
						}
						set
						{
							FitnessUserProfile_Activity_SpeedZone_SetLowSpeed(m_pSpeedZone, value);
						}
					}
					
					public unsafe string Name
					{
						set
						{
							// A null name converts to IntPtr.Zero and leaves the native name
							// unchanged; otherwise the ANSI copy is freed right after the native
							// setter returns.
							IntPtr pName = Marshal.StringToHGlobalAnsi(value);
							if (pName != IntPtr.Zero)
							{
								FitnessUserProfile_Activity_SpeedZone_SetName(m_pSpeedZone, (sbyte*)(void*)pName);
								Marshal.FreeHGlobal(pName);
							}
						}
						get
						{
							// Builds a managed string from the native text, so later native
							// changes do not affect the returned value.
							return new string(FitnessUserProfile_Activity_SpeedZone_Name(m_pSpeedZone));
						}
					}
#endregion

	    #region IDisposable
		/// <summary>
		/// As in the other wrappers, only an explicit Dispose with disposing true reaches
		/// DestroySelf.
		/// </summary>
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
	}
}
