namespace GarXface4
{
    internal struct CourseList
    {
    }
}
