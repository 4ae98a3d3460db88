//----------------------------------------------------------------------------
namespace GarXface.Math
{
    //##################################################################################
    /// <summary>
    /// Conversions between degrees, radians and the semicircles the unit uses, in the manner of
    /// Velocity. The natives are the six that follow the waypoint's in Module1.cs.
    /// </summary>
    unsafe public class WGS84
    {
        //===============================================================
        internal WGS84()
        {
        }

        //===============================================================
        public static int degreesToSemicircles(double degrees)
        {
            return Module1.GarXface4_Dword(degrees);
        }

        //===============================================================
        public static double semicirclesToDegrees(int semicircles)
        {
            return Module1.GarXface4_Word(semicircles);
        }

        //===============================================================
        public static double radiansToDegrees(double radians)
        {
            return Module1.GarXface4_UpperWord(radians);
        }
    }
}
