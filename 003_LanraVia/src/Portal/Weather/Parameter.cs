/*
 * Holds a weather kind and an hour as a mutable pair; each property only reads or writes its own
 * backing field.
 */
#pragma warning disable CS0169, IDE1006

using System;

namespace LanraVia.Portal.Weather
{
    public class Parameter
    {
        private eWhatWeather what;
        private Int32 hour;
        public eWhatWeather What
        {
            // NoInlining keeps each accessor a real method call instead of letting the JIT fold it
            // into callers.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return what; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { what = value; }
        }
        /// <summary>
        /// Any Int32 is stored as given, with no check limiting it to clock hours.
        /// </summary>
        public Int32 Hour
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return hour; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { hour = value; }
        }
    }
}
