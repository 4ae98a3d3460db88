namespace GarXface
{
    internal partial class Course
    {
        /// <summary>
        /// Copies this course into other through the native assignment that the course classes
        /// share (see CoursePoint_CopyTo in GarXface4.Native).
        /// </summary>
        public unsafe void CopyTo(Course other)
        {
            Module1.GarXface4_GxObject_GxAssign((GarXface4.GxObject*)other.m_pCourse, (GarXface4.GxObject*)m_pCourse);
        }
    }
}
