namespace GarXface4
{
    internal struct CourseLimits
    {
    }
}
