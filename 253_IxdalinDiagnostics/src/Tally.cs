namespace Ixdalin.Diagnostics
{
    /// <summary>
    /// A named running tally of measured values (e.g. milliseconds per call): how many values were
    /// added, their sum, smallest and largest. Add may be called from several threads.
    /// </summary>
    public class Tally
    {
        private readonly object sync = new object();
        private readonly string name;
        private long count;
        private long sum;
        private long min = long.MaxValue;
        private long max = long.MinValue;

        public Tally(string name)
        {
            this.name = name;
        }

        public void Add(long value)
        {
            lock (sync)
            {
                count++;
                sum += value;
                if (value < min) min = value;
                if (value > max) max = value;
            }
        }
    }
}
