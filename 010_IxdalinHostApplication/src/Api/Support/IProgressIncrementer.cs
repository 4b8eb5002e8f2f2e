using System;

namespace Ixdalin.HostApplication.Api.Support
{
    /// <summary>
    /// Reports the progress of a download from a server, e.g. its configuration.
    /// </summary>
    public interface IProgressIncrementer
    {
        event EventHandler<ProgressEventArgs> IncrementProgress;
    }

    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(string serverName, double percentage)
        {
            ServerName = serverName;
            Percentage = percentage;
        }

        public string ServerName { get; }

        /// <summary>
        /// 0 to 100; 100 means done.
        /// </summary>
        public double Percentage { get; }
    }
}
