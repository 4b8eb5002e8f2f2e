using System;
using System.Collections;

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Tells server components when a user session is created and when it ends.
    /// </summary>
    public interface ISessionObserver
    {
        event EventHandler<SessionObserverEventArgs> SessionCreated;

        event EventHandler<SessionObserverEventArgs> SessionShutdown;
    }

    /// <summary>
    /// The security context of the session that was created or shut down.
    /// </summary>
    public class SessionObserverEventArgs : EventArgs
    {
        public SessionObserverEventArgs(object securityContext)
        {
            SecurityContext = securityContext;
        }

        public object SecurityContext { get; private set; }
    }

    /// <summary>
    /// Gives the session context (the per-session values) of the calling user's session.
    /// </summary>
    public interface ISessionContextAccessor
    {
        Hashtable GetSessionContext();
    }
}
