using System.Threading;

namespace Ixdalin.PerformanceMonitoring.PerformanceCounter
{
    /// <summary>
    /// A counter kept in memory, used until a provider hands over the monitored one; safe to
    /// change from several threads.
    /// </summary>
    public class DefaultPerformanceCounter : IPerformanceCounter, INumberOfItemsPerformanceCounter, IProcessedPerSecondPerformanceCounter
    {
        private long value;

        public long Value
        {
            get { return Interlocked.Read(ref value); }
            set { Interlocked.Exchange(ref this.value, value); }
        }

        public void Increment()
        {
            Interlocked.Increment(ref value);
        }

        public void Decrement()
        {
            Interlocked.Decrement(ref value);
        }
    }
}
