/*
 * Times one step at a time with a Stopwatch and logs the elapsed milliseconds at debug level,
 * tagged with the assembly and description set beforehand.
 */
using System.Diagnostics;
using log4net;

namespace Ixdalin.PerformanceMonitoring.Timing
{
    /// <summary>
    /// Measures with <see cref="Stopwatch"/> and writes each measured time to the debug log.
    /// </summary>
    public class DefaultStopWatch : IStopWatch
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DefaultStopWatch));

        private readonly Stopwatch stopwatch = new Stopwatch();
        private string assemblyName;
        private string description;

        public void SetAssembly(string assemblyName)
        {
            this.assemblyName = assemblyName;
        }

        public void SetDescription(string description)
        {
            this.description = description;
        }

        public void Start()
        {
            // Restart clears the previous time, so each Start and Stop pair measures only its own
            // step.
            stopwatch.Restart();
        }

        public void Stop()
        {
            stopwatch.Stop();
            // The check keeps the message from being formatted when debug logging is off.
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("{0} {1}: {2} ms", assemblyName, description, stopwatch.ElapsedMilliseconds);
            }
        }
    }
}
