/*
 * Exits the process and force-terminates a service's processes. The service's display name is
 * matched against WMI's Win32_Service class to get the ID of its hosting process, and each
 * matching process is terminated by name through ProcessHelper. Failures during lookup or
 * termination are logged rather than thrown.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ixdalin.Diagnostics;
using log4net;

#endregion

namespace Ixdalin.ServiceRestarter
{
    public class ServiceRestarterHelper : IServiceRestarterHelper
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ServiceRestarterHelper));

        public void DoExit(ServiceRestarterErrorCodes exitValue)
        {
            // Environment.Exit ends the process with the enum value as its exit code, e.g. -1 for
            // ShutdownImpossible.
            Environment.Exit((int)exitValue);
        }

        public void TerminateProcess(string serviceDisplayName, int timeout, bool processHasGui)
        {
            try
            {
                IEnumerable<string> processNames = WMIProvider.GetProcessNamesByDisplayName(serviceDisplayName);

                foreach (string processName in processNames)
                {
                    // Per-process catch: one failed termination is logged and the remaining
                    // processes are still tried.
                    try
                    {
                        ProcessHelper.TerminateProcess(processName, timeout, processHasGui);
                    }
                    catch (Exception e)
                    {
                        logger.Error("Could not kill process " + processName + " of service " + serviceDisplayName + ".", e);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error("Could not retrieve and kill processes of service " + serviceDisplayName + ".", e);
            }
        }
    }

    static class WMIProvider
    {
        public static IEnumerable<Process> GetProcessesForServiceByName(string serviceName)
        {
            return QueryProcessIdByAttribute("Name", serviceName);
        }

        public static IEnumerable<string> GetProcessNamesByDisplayName(string displayName)
        {
            IEnumerable<Process> processes = QueryProcessIdByAttribute("DisplayName", displayName);

            // Only process names are returned, so the IDs found by the query are not passed on to
            // the termination step.
            return Collections.Functionals.Lazy.Maps.Map<Process, string>(processes, process => { return process.ProcessName; });
        }

        public static IEnumerable<Process> GetProcessesForServiceByDisplayName(string displayName)
        {
            return QueryProcessIdByAttribute("DisplayName", displayName);
        }

        private static IEnumerable<Process> QueryProcessIdByAttribute(string attribute, string displayName)
        {
            // Selects the ProcessId of every service whose given attribute equals the value, which
            // is escaped for use inside a single-quoted WQL literal.
            var q = new System.Management.ManagementObjectSearcher(string.Format("SELECT ProcessId FROM Win32_Service WHERE {0} = '{1}'", attribute, EscapeWqlString(displayName)));

            return Collections.Functionals.Lazy.Maps.Map<System.Management.ManagementObject, Process>(q.Get(),
                                                    obj =>
                                                    {
                                                        int pid = Convert.ToInt32(obj["ProcessId"]);
                                                        try
                                                        {
                                                            // An ID with no running process makes GetProcessById
                                                            // throw ArgumentException, and that entry becomes
                                                            // null.
                                                            return Process.GetProcessById(pid);
                                                        }
                                                        catch (ArgumentException)
                                                        {
                                                            return null;
                                                        }
                                                    });
        }

        private static string EscapeWqlString(string value)
        {
            if (value == null)
            {
                return null;
            }
            // Backslashes are doubled before quotes are escaped, so the added backslashes are not
            // escaped again: a'b becomes a\'b and a\b becomes a\\b.
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }
    }
}
