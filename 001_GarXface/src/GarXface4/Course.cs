namespace GarXface4
{
    internal struct Course
    {
    }
}
