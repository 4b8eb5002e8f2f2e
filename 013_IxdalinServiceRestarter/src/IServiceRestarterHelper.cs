/*
 * Defines the exit codes the restarter reports to the operating system, and the process-exit and
 * process-kill operations that the controller calls through an interface.
 */
namespace Ixdalin.ServiceRestarter
{
    public enum ServiceRestarterErrorCodes
    {
        Ok = 0,
        ShutdownImpossible = -1,
        WrongCommandLine = -2
    }

    public interface IServiceRestarterHelper
    {
        void DoExit(ServiceRestarterErrorCodes exitValue);
        void TerminateProcess(string name, int timeout, bool processHasGui);
    }
}
