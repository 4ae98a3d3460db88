namespace GarXface4
{
    internal struct WorkoutOccurance
    {
    }
}
