using System;
using System.Diagnostics;
using System.Threading;
using Ixdalin.Vms.Core;
using log4net;

namespace Ixdalin.Vms.Shared.Communication.Client
{
    /// <summary>
    /// While this scope lives, an operator or config client proves to a viewer installation's
    /// server that it runs on the server's machine: the server accepts such a login only when it
    /// can open the global event named after the client's process id. Other application types
    /// need no proof, so the scope does nothing for them.
    /// </summary>
    public sealed class PvcLocalClientLoginScope : IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(PvcLocalClientLoginScope));

        private EventWaitHandle loginEvent;

        public PvcLocalClientLoginScope(AuthApplicationType applicationType)
        {
            string eventPrefix = GetEventPrefix(applicationType);
            if (eventPrefix == null)
            {
                return;
            }

            string eventName = eventPrefix + Process.GetCurrentProcess().Id;
            try
            {
                loginEvent = new EventWaitHandle(false, EventResetMode.ManualReset, eventName);
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException || ex is System.IO.IOException || ex is WaitHandleCannotBeOpenedException)
            {
                // Without the event the server refuses a viewer login; any other installation
                // does not look for it, so the login goes on.
                Logger.WarnFormat("Cannot create the local client login event '{0}': {1}", eventName, ex.Message);
            }
        }

        public void Dispose()
        {
            loginEvent?.Dispose();
            loginEvent = null;
        }

        private static string GetEventPrefix(AuthApplicationType applicationType)
        {
            switch (applicationType)
            {
                case AuthApplicationType.OperatorClient:
                    return UserAuthenticationConstants.PvcOperatorClientGlobalEventPrefix;
                case AuthApplicationType.ConfigClient:
                    return UserAuthenticationConstants.PvcConfigClientGlobalEventPrefix;
                default:
                    return null;
            }
        }
    }
}
