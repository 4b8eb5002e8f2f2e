using System;
using System.Diagnostics;

namespace Ixdalin.Diagnostics
{
    public static class ProcessHelper
    {
        /// <summary>
        /// Ends every running process with the given name (without ".exe"), waiting up to timeout
        /// milliseconds for each. A process with a GUI is first asked to close its main window and
        /// is killed only if it has not exited within the timeout; any other process is killed
        /// at once. Errors of Kill (e.g. access denied) are thrown to the caller.
        /// </summary>
        public static void TerminateProcess(string name, int timeout, bool processHasGui)
        {
            foreach (Process process in Process.GetProcessesByName(name))
            {
                using (process)
                {
                    if (processHasGui && process.CloseMainWindow() && process.WaitForExit(timeout))
                    {
                        continue;
                    }
                    if (!process.HasExited)
                    {
                        process.Kill();
                    }
                    process.WaitForExit(timeout);
                }
            }
        }
    }
}
