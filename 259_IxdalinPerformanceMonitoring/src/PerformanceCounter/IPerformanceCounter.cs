namespace Ixdalin.PerformanceMonitoring.PerformanceCounter
{
    /// <summary>
    /// A counter that is raised, lowered or set.
    /// </summary>
    public interface IPerformanceCounter
    {
        long Value { get; set; }

        void Increment();

        void Decrement();
    }

    /// <summary>
    /// A counter of the number of items present, e.g. in a queue.
    /// </summary>
    public interface INumberOfItemsPerformanceCounter : IPerformanceCounter
    {
    }

    /// <summary>
    /// A counter incremented once per processed item and read as a rate per second.
    /// </summary>
    public interface IProcessedPerSecondPerformanceCounter : IPerformanceCounter
    {
    }
}
