namespace GarXface4
{
    internal struct WorkoutList
    {
    }
}
