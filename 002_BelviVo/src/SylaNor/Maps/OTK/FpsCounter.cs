using System.Runtime.CompilerServices;
using System;
using System.Collections.Generic;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// Calculates the current FPS.
    /// </summary>
    public class FpsCounter
    {
        // The interval values used for calculation.
        private List<double> _intervalls;

        // The last start of the timemeasurement.
        private DateTime _start;

        /// <summary>
        /// Last computed rate; stays 0 until the first Stop, and ToString then prints "0.0".
        /// </summary>
        private double fps;

        /// <summary>
        /// Initializes a new instance of the <see cref="FpsCounter"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FpsCounter()
        {
            // Starts empty; Stop adds one entry per call and trims it back to ten.
            _intervalls = new List<double>();
        }
        
        /// <summary>
        /// Gets the current frames per second.
        /// </summary>
        public double Fps
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns the value from the latest Stop; if the mean interval is zero, 1000
                // divided by it gives positive infinity.
                return fps;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                fps = value;
            }
        }
        
        /// <summary>
        /// Starts / restarts the time measurement.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start()
        {
            // Uses wall-clock time, so a system clock change between Start and Stop skews that one
            // interval.
            _start = DateTime.Now;
        }

        /// <summary>
        /// Calculates the average of the 10 most recent timeintervals.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop()
        {
            // Get the elapsed time since the last call.
            var timeSpan = DateTime.Now - _start;

            // Save the interval to the list.
            _intervalls.Add(timeSpan.TotalMilliseconds);

            // Remove the oldest values, so that at most 10 values are kept.
            while (_intervalls.Count > 10)
            {
                // Drops from the front so the window always holds the newest ten intervals, oldest
                // first.
                _intervalls.RemoveAt(0);
            }

            // Calculate the mean time interval.
            var interval = 0.0;
            foreach (var t in _intervalls)
            {
                interval += t;
            }

            // Count is at least one here because Stop has just added an entry.
            var meanTimeInterval = interval / _intervalls.Count;

            // Store the FPS.
            Fps = 1000 / meanTimeInterval;
        }
        
        /// <summary>
        /// Gets the fps value as string.
        /// </summary>
        /// <returns>A string representing the fps value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Return the fps value string.
            return Fps.ToString("0.0");
        }
    }
}
