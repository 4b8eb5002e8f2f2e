namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System;
    using System.Threading;

    using Ixdalin.Vms.Frontend.OpClient.Communication;

    using log4net;

    /// <summary>
    /// Watches the logon schedule of the logged-on user group: once a minute it asks the server
    /// proxy for the schedule, and when the schedule is no longer active it asks the handler
    /// once to log the user off. A group without schedule (or an admin group) is never logged
    /// off.
    /// </summary>
    public sealed class LogonScheduleVerifier : IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(LogonScheduleVerifier));
        private static readonly TimeSpan CheckInterval = TimeSpan.FromMinutes(1);

        private readonly CentralServerProxy serverProxy;
        private readonly IScheduleVerifierLogOffHandler logOffHandler;
        private Timer timer;

        public LogonScheduleVerifier(CentralServerProxy serverProxy, IScheduleVerifierLogOffHandler logOffHandler)
        {
            this.serverProxy = serverProxy;
            this.logOffHandler = logOffHandler;
        }

        public void Init()
        {
            timer = new Timer(state => Verify(), null, TimeSpan.Zero, CheckInterval);
        }

        public void Dispose()
        {
            Interlocked.Exchange(ref timer, null)?.Dispose();
        }

        private void Verify()
        {
            try
            {
                var schedule = serverProxy.GetLogonSchedule();
                if (schedule == null || schedule.IsActive(DateTime.UtcNow) > 0 || timer == null)
                {
                    return;
                }

                Logger.InfoFormat("Server {0}: logon schedule no longer active; logging off.", serverProxy.ServerName);
                Dispose();
                logOffHandler?.LogOffRequired(Resources.ScheduledLogout);
            }
            catch (Exception ex)
            {
                Logger.Error("Checking the logon schedule failed.", ex);
            }
        }
    }
}
