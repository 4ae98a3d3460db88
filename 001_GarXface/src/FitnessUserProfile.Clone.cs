namespace GarXface
{
    public partial class FitnessUserProfile
    {
        public partial class Activity
        {
            /// <summary>
            /// The clone owns a new native activity holding this activity's values and zones.
            /// </summary>
            public virtual unsafe object Clone()
            {
                Activity ret = new Activity();
                ret.MaxHeartRate = MaxHeartRate;
                ret.GearWeight = GearWeight;
                for (uint i = 0; i < MaxHeartRateZones; i++)
                {
                    new HeartRateZone(Module1.GarXface4_FitnessUserProfile_Activity_GetHeartRateZone(m_pActivity, i))
                        .CopyTo(new HeartRateZone(Module1.GarXface4_FitnessUserProfile_Activity_GetHeartRateZone(ret.m_pActivity, i)));
                }
                for (uint i = 0; i < MaxSpeedZones; i++)
                {
                    new SpeedZone(Module1.GarXface4_FitnessUserProfile_Activity_GetSpeedZone(m_pActivity, i))
                        .CopyTo(new SpeedZone(Module1.GarXface4_FitnessUserProfile_Activity_GetSpeedZone(ret.m_pActivity, i)));
                }
                return ret;
            }

            public partial class HeartRateZone
            {
                public virtual object Clone()
                {
                    HeartRateZone ret = new HeartRateZone();
                    CopyTo(ret);
                    return ret;
                }

                internal void CopyTo(HeartRateZone other)
                {
                    other.HighHeartRate = HighHeartRate;
                    other.LowHeartRate = LowHeartRate;
                }
            }

            public partial class SpeedZone
            {
                public virtual object Clone()
                {
                    SpeedZone ret = new SpeedZone();
                    CopyTo(ret);
                    return ret;
                }

                internal void CopyTo(SpeedZone other)
                {
                    other.HighSpeed = HighSpeed;
                    other.LowSpeed = LowSpeed;
                    other.Name = Name;
                }
            }
        }
    }
}
