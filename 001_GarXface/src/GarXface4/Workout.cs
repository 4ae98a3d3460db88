namespace GarXface4
{
    internal struct Workout
    {
        internal enum SportTypes
        {
        }

        internal struct Step
        {
            internal enum DurationTypes
            {
            }

            internal enum IntensityTypes
            {
            }
        }
    }
}
