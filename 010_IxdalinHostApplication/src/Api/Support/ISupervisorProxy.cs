using System.Collections.Generic;

namespace Ixdalin.HostApplication.Api.Support
{
    /// <summary>
    /// The connection of an application to the supervisor process that watches it: the supervisor restarts the
    /// application on request and hands authentication data over to the restarted instance.
    /// </summary>
    public interface ISupervisorProxy
    {
        /// <summary>
        /// True when the application runs under a supervisor.
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// The authentication data the supervisor handed over (after <see cref="RetrieveAuthenticationData"/>).
        /// </summary>
        IEnumerable<string> ReceivedAuthenticationData { get; }

        void RetrieveAuthenticationData();

        void SendAuthenticationData(IEnumerable<string> data);

        /// <summary>
        /// Asks the supervisor to restart the application with the given arguments, telling the user the message.
        /// </summary>
        void RestartApplication(string message, IList<string> applicationArgs);

        /// <summary>
        /// Tells the supervisor that the application ends on purpose.
        /// </summary>
        void NotifyShutdown();
    }
}
