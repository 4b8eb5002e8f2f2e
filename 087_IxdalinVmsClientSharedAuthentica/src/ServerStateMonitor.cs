/*
 * Polls the connection verifier on a thread-pool timer and keeps the latest answer in IsAlive.
 * StartMonitoring and StopMonitoring guard the timer field with one lock, so a second start
 * creates no second timer and a stop without a start does nothing.
 */
namespace Ixdalin.Vms.Client.Shared.Authentication
{
    using System;
    using System.Threading;

    /// <summary>
    /// Watches whether the server answers while the login dialog is open: asks the verifier every few seconds;
    /// <see cref="IsAlive"/> holds the last answer.
    /// </summary>
    public class ServerStateMonitor : IServerStateMonitor
    {
        private static readonly TimeSpan Interval = TimeSpan.FromSeconds(5);
        private readonly IServerConnectionVerifier verifier;
        private readonly object sync = new object();
        private Timer timer;

        public ServerStateMonitor(IServerConnectionVerifier verifier)
        {
            this.verifier = verifier ?? throw new ArgumentNullException(nameof(verifier));
        }

        public bool IsAlive { get; private set; }

        public bool IsMonitoring
        {
            get { lock (sync) { return timer != null; } }
        }

        public void StartMonitoring()
        {
            lock (sync)
            {
                if (timer == null)
                {
                    // TimeSpan.Zero runs the first check at once, then one every five seconds;
                    // IsAlive stays false until that first check returns.
                    timer = new Timer(state => IsAlive = verifier.IsServerReachable(), null, TimeSpan.Zero, Interval);
                }
            }
        }

        public void StopMonitoring()
        {
            lock (sync)
            {
                // IsAlive keeps its last value after monitoring stops.
                timer?.Dispose();
                timer = null;
            }
        }
    }
}
