/*
 * Lists the actions a host may take after an unhandled exception, plus the handler interface that
 * chooses one.
 */
using System;

namespace Ixdalin.Vms.Backend.SnmpServer.WebServices
{
    public enum ServiceHostServiceAction
    {
        DoNothing = 0,
        DoExit = 1,
        DoFailFast = 2,
        DoKill = 3,
        DoDump = 4,
        DoBreak = 5
    }

    public interface IExceptionHandler
    {
        bool HandleException(object sender, UnhandledExceptionEventArgs e, out ServiceHostServiceAction finalAction);
    }
}
