/*
 * Static helpers that pass east, north and, for speed, up velocity components unchanged to
 * Module1.sb and Module1.sc and return their double results. The internal constructor stops code
 * outside this assembly from creating instances.
 */
using System;
using GarXface4;
//----------------------------------------------------------------------------
namespace GarXface.Math
{
    //##################################################################################
    unsafe public class Velocity
    {
        //===============================================================
        internal Velocity()
        {
        }

        //===============================================================
        public static double calculateHeadingDeg(double velEast, double velNorth)
        {
            return Module1.sb(velEast, velNorth);
        }

        //===============================================================
        public static double calculateSpeed(double velEast, double velNorth, double velUp)
        {
            return Module1.sc(velEast, velNorth, velUp);
        }
    }
}
