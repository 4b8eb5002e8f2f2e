using System.Diagnostics;

namespace Ixdalin.Diagnostics
{
    /// <summary>
    /// Measures the time since it was created or last reset.
    /// </summary>
    public class TimeCounter
    {
        private readonly Stopwatch stopwatch = Stopwatch.StartNew();

        public void Reset()
        {
            stopwatch.Restart();
        }

        /// <summary>
        /// Whole milliseconds elapsed since creation or the last Reset.
        /// </summary>
        public long Miliseconds()
        {
            return stopwatch.ElapsedMilliseconds;
        }
    }
}
