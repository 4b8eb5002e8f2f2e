using System;

namespace Ixdalin.Vms.Core.DibosManager
{
    internal static class Timeout
    {
        /// <summary>
        /// This setting delays reconnect attempts of a DiBos-Server proxy when there has
        /// been a connection loss for some reason.
        /// </summary>
        internal static TimeSpan ConnectionLostReconnect
        {
            get
            {
                // Default 10000 ms, that is 10 seconds between reconnect attempts after a loss.
                int timeSpanInMilliseconds = UpdatedAppSettings.AppSettings.GetInt("DibosReconnectPostponeForMS", 10000);
                return TimeSpan.FromMilliseconds(timeSpanInMilliseconds);
            }
        }

        /// <summary>
        /// Five minutes.
        /// </summary>
        internal static readonly TimeSpan VersionInfoExpiry = new TimeSpan(0, 0, 5, 0);

        /// <summary>
        /// Five seconds.
        /// </summary>
        internal static readonly TimeSpan RetryAfterFailedConnect = new TimeSpan(0, 0, 5);

        /// <summary>
        /// Twenty seconds.
        /// </summary>
        internal static readonly TimeSpan ResetReconnect = new TimeSpan(0, 0, 20);
    }
}
