namespace GarXface4
{
    internal struct WorkoutOccuranceList
    {
    }
}
