using System;

namespace Ixdalin.Vms.Backend.SshServer
{
    /// <summary>
    /// What the service does after it has handled an exception that nothing caught.
    /// </summary>
    public enum FinalAction
    {
        DoNothing,
        DoBreak,
        DoExit,
        DoFailFast,
        DoKill
    }

    /// <summary>
    /// Decides about an exception that nothing caught (AppDomain.UnhandledException): returns
    /// true when the service is to be stopped, and gives the final action to take after that.
    /// </summary>
    public interface IUnhandledExceptionHandler
    {
        bool HandleException(object sender, UnhandledExceptionEventArgs eventArgs, out FinalAction finalAction);
    }
}
