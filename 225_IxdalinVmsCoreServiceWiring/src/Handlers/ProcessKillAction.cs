/*
 * Kills the current process through the diagnostics API, ignoring the exception it is given.
 */
using System;
using System.Diagnostics;

namespace Ixdalin.Vms.Core.ServiceWiring.Handlers
{
    internal class ProcessKillAction : IExceptionHandler
    {
        public void HandleException(Exception ex)
        {
            Process process = Process.GetCurrentProcess();
            process.Kill();
        }
    }
}
