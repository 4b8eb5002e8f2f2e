/*
 * Choices an IExceptionHandler returns for an unhandled exception; DoNothing is zero.
 */
namespace Ixdalin.Vms.Backend.Shared.WebServiceFramework
{
    public enum ServiceHostServiceAction
    {
        DoNothing = 0,
        DoExit = 1,
        DoFailFast = 2,
        DoKill = 3,
        DoDump = 4,
        DoBreak = 5,
    }
}
