namespace GarXface4
{
    internal struct FitnessUserProfile
    {
        internal enum GenderTypes
        {
        }

        internal struct Activity
        {
            internal struct HeartRateZone
            {
            }

            internal struct SpeedZone
            {
            }
        }
    }
}
