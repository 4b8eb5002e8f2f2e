using System;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// Reports the progress of a job that has <c>maxValue</c> steps to a handler that takes percent
    /// (0 to 100). Parts of the job can be given a sub-range of the steps: their own percent is mapped
    /// onto it.
    /// </summary>
    public class ProgressHelper
    {
        private readonly int maxValue;
        private readonly Action<int> progressHandler;
        private int currentValue;

        /// <param name="maxValue">The number of steps of the whole job.</param>
        /// <param name="progressHandler">Gets the progress in percent; may be null, then nothing is reported.</param>
        public ProgressHelper(int maxValue, Action<int> progressHandler)
        {
            this.maxValue = maxValue;
            this.progressHandler = progressHandler;
        }

        /// <summary>
        /// One more step is done.
        /// </summary>
        public void Proceed()
        {
            SetValue(currentValue + 1);
        }

        /// <summary>
        /// <paramref name="value"/> of the steps are done.
        /// </summary>
        public void SetValue(int value)
        {
            currentValue = Math.Max(0, Math.Min(value, maxValue));
            if (progressHandler != null)
            {
                progressHandler(maxValue > 0 ? currentValue * 100 / maxValue : 100);
            }
        }

        /// <summary>
        /// A progress handler for a part of the job that covers the steps <paramref name="from"/> to
        /// <paramref name="to"/>: the percent it gets (0 to 100) moves this job from <paramref name="from"/>
        /// to <paramref name="to"/>.
        /// </summary>
        public Action<int> GetSubRangeDelegate(int from, int to)
        {
            return percent => SetValue(from + (to - from) * percent / 100);
        }
    }
}
