namespace Ixdalin.Vms.Server.LogBook
{
    using Ixdalin.Vms.Server.LogBook.Commons;

    using log4net;

    /// <summary>
    /// Sends the logbook's system messages through the server's local event manager and logs them.
    /// </summary>
    internal class SystemLogger : ISystemLogger
    {
        private readonly IEventManagerLocal eventManager;
        private readonly ILog logger;

        public SystemLogger(IEventManagerLocal eventManager, ILog logger)
        {
            this.eventManager = eventManager;
            this.logger = logger;
        }

        public void SendSystemError(string text)
        {
            logger.Error(text);
            eventManager.SendSystemError(text);
        }

        public void SendSystemWarning(string text)
        {
            logger.Warn(text);
            eventManager.SendSystemWarning(text);
        }

        public void SendSystemInfo(string text)
        {
            logger.Info(text);
            eventManager.SendSystemInfo(text);
        }
    }

    /// <summary>
    /// The clock of the auto deletion.
    /// </summary>
    internal class CurrentDateTimeProvider : ICurrentDateTimeProvider
    {
        public System.DateTime CurrentDateTimeUtc
        {
            get { return System.DateTime.UtcNow; }
        }
    }
}
