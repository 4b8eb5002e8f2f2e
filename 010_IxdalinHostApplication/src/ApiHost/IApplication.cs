using System;

namespace Ixdalin.HostApplication.ApiHost
{
    /// <summary>
    /// The states a host application passes through between Start and the end of its Stop.
    /// </summary>
    public enum ApplicationStatus
    {
        Stopped = 0,
        Starting = 1,
        Started = 2,
        Stopping = 3,
    }

    /// <summary>
    /// Raised when the application begins to stop.
    /// </summary>
    public class ApplicationStopEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A host application: it is started once, reports its status and announces start and stop.
    /// </summary>
    public interface IApplication
    {
        /// <summary>
        /// Gets the name of the application.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the current status.
        /// </summary>
        ApplicationStatus Status { get; }

        /// <summary>
        /// Gets the credentials the user logged on with; null before the log-on.
        /// </summary>
        AuthenticationData AuthenticationData { get; }

        /// <summary>
        /// Occurs when the application begins to start.
        /// </summary>
        event EventHandler Starting;

        /// <summary>
        /// Occurs when the application has started.
        /// </summary>
        event EventHandler Started;

        /// <summary>
        /// Occurs when the application begins to stop.
        /// </summary>
        event EventHandler<ApplicationStopEventArgs> Stopping;

        /// <summary>
        /// Starts the application; returns when it has stopped.
        /// </summary>
        void Start();

        /// <summary>
        /// True while the application is stopping or has stopped.
        /// </summary>
        bool IsApplicationStopping();

        /// <summary>
        /// Restarts the application after an error, telling the user the given message.
        /// </summary>
        void AccidentalRestart(string message);

        /// <summary>
        /// Restarts the application, telling the user the given message (159 restarts this way after a failed SSH logon).
        /// </summary>
        void Restart(string message, bool restartingApplication, bool restartWithNewLogon = false);
    }
}
