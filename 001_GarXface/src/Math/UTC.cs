/*
 * Static conversions between device time values and DateTime, each passing through a time_t value
 * by way of Module1 helpers. The class cannot be created outside its assembly, and it hides both
 * Equals overloads.
 */
using System;

namespace GarXface.Math
{
     public class UTC
    {
        #region Constructors and Deconstructors

        internal UTC()
        {
        }

        #endregion

        #region Static Boilerplate methods

        /// <summary>
        /// The device time is turned into a time_t value first and then into a local DateTime.
        /// </summary>
        public static DateTime GarminTimeToDateTime(UInt32 WeekNumberDays, double TimeOfWeek, UInt32 LeapSeconds)
        {
            return Module1.DateTime_From_time_t(
                Module1.rz(WeekNumberDays, TimeOfWeek, LeapSeconds, true));
        }

        /// <summary>
        /// The single-value overload passes GarminTime straight to rz, with no week or leap-second
        /// input.
        /// </summary>
        public static DateTime GarminTimeToDateTime(UInt32 GarminTime)
        {
            return Module1.DateTime_From_time_t(
                Module1.rz(GarminTime));
        }

        /// <summary>
        /// Takes the reverse path: DateTime to time_t, then sa to the device value.
        /// </summary>
        public static UInt32 DateTimeToGarminTime(DateTime dateTime)
        {
            return Module1.sa( Module1.DateTime_To_time_t(dateTime) );
        }
        #endregion

        #region object Member overrides
        /// <summary>
        /// Equality is not offered: both the instance and the static Equals throw
        /// NotSupportedException and are hidden from editor listings.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool Equals(object obj)
        {
            throw new NotSupportedException();
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public static bool Equals(object objA, object objB)
        {
            throw new NotSupportedException();
        }

        
        #endregion
    }
}
