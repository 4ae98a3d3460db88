namespace GarXface4
{
    internal struct CoursePoint
    {
        internal enum CoursePointTypes
        {
        }
    }
}
