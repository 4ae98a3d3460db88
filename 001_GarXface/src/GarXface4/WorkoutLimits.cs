namespace GarXface4
{
    internal struct WorkoutLimits
    {
    }
}
