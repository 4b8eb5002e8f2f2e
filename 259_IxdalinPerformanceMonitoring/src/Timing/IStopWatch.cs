namespace Ixdalin.PerformanceMonitoring.Timing
{
    /// <summary>
    /// Times a piece of work from <see cref="Start"/> to <see cref="Stop"/>; the assembly and the
    /// description say what was timed.
    /// </summary>
    public interface IStopWatch
    {
        void SetAssembly(string assemblyName);

        void SetDescription(string description);

        void Start();

        void Stop();
    }
}
