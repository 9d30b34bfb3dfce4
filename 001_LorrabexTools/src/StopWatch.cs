using System;

namespace Lorrabex
{
    /// <summary>
    /// Elapsed time in milliseconds since the last mStart
    /// </summary>
    public class StopWatch
    {
        private System.Diagnostics.Stopwatch swWatch = new System.Diagnostics.Stopwatch();

        /// <summary>
        /// (Re)starts the measurement from zero
        /// </summary>
        public void mStart()
        {
            swWatch.Restart();
        }

        /// <summary>
        /// Milliseconds since mStart
        /// </summary>
        public long mGetTime()
        {
            return swWatch.ElapsedMilliseconds;
        }
    }
}
