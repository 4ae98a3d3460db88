namespace GarXface4
{
    internal struct CoursePointList
    {
    }
}
