namespace Ixdalin.PerformanceMonitoring
{
    /// <summary>
    /// Gives the performance item (a counter or a stopwatch) registered under a name.
    /// </summary>
    public interface IPerformanceItemProvider
    {
        object this[string name] { get; }
    }
}
