/*
 * Does the same work as local machine access, but on another Windows machine. Commands start
 * through WMI's Win32_Process, and their exit codes come from process stop traces. Adapters and
 * the Windows folder are queried over WMI, and files go through the drive's administrative share.
 * The constructor connects the WMI scope with the given credentials, so a failure shows up as soon
 * as the object is created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Threading;

namespace Ixdalin.Vms.Config.PortMapping.RrasConfiguration.MachineAccess
{
    /// <summary>
    /// Runs commands on a remote Windows machine through WMI (Win32_Process) and reaches its files through
    /// the administrative share (\\host\C$\...).
    /// </summary>
    internal class WmiRemoteMachineAccess : IMachineAccess
    {
        private readonly ManagementScope scope;

        public WmiRemoteMachineAccess(string host, string userName, string password)
        {
            Host = host;
            var options = new ConnectionOptions { Username = userName, Password = password, Impersonation = ImpersonationLevel.Impersonate, EnablePrivileges = true };
            scope = new ManagementScope(string.Format(@"\\{0}\root\cimv2", host), options);
            try
            {
                // Any connect failure, such as a refused logon or an unreachable host, is wrapped
                // in MachineAccessException.
                scope.Connect();
            }
            catch (Exception e)
            {
                throw new MachineAccessException("cannot connect to " + host, e);
            }
        }

        public string Host { get; private set; }

        public void ExecuteAsynchronously(string command, string arguments, ProcessFinishedDelegate callback)
        {
            // A background thread does not keep the application alive; the callback runs on that
            // thread.
            new Thread(() => callback(Execute(command, arguments))) { IsBackground = true }.Start();
        }

        /// <summary>Starts the command and waits for its stop trace, which carries the exit code.</summary>
        public int Execute(string command, string arguments)
        {
            using (var watcher = new ManagementEventWatcher(scope, new WqlEventQuery("SELECT * FROM Win32_ProcessStopTrace")))
            using (var processClass = new ManagementClass(scope, new ManagementPath("Win32_Process"), null))
            {
                // The watcher starts before the process is created so that a command which ends at
                // once still has its stop trace caught.
                watcher.Start();
                ManagementBaseObject input = processClass.GetMethodParameters("Create");
                // Command and arguments are joined with one space into a single command line.
                input["CommandLine"] = command + " " + arguments;
                ManagementBaseObject output = processClass.InvokeMethod("Create", input, null);
                if (Convert.ToInt32(output["ReturnValue"]) != 0)
                {
                    // A nonzero Create result means the process never started, and this is
                    // reported as exit code -1.
                    return -1;
                }
                uint processId = Convert.ToUInt32(output["ProcessId"]);
                while (true)
                {
                    ManagementBaseObject stop = watcher.WaitForNextEvent();
                    // Stop traces of other processes are skipped; the loop keeps waiting until the
                    // started process ends.
                    if (Convert.ToUInt32(stop["ProcessID"]) == processId)
                    {
                        watcher.Stop();
                        return Convert.ToInt32(stop["ExitStatus"]);
                    }
                }
            }
        }

        public ICollection<NetworkInterfaceInfo> GetNetworkInterfaces()
        {
            var result = new List<NetworkInterfaceInfo>();
            // Only adapters with a connection name are listed; the fifth argument is always true
            // here.
            using (var searcher = new ManagementObjectSearcher(scope, new ObjectQuery("SELECT * FROM Win32_NetworkAdapter WHERE NetConnectionID IS NOT NULL")))
            {
                foreach (ManagementBaseObject nic in searcher.Get())
                {
                    result.Add(new NetworkInterfaceInfo(Convert.ToString(nic["GUID"]), Convert.ToString(nic["NetConnectionID"]),
                        Convert.ToString(nic["Description"]), Convert.ToBoolean(nic["NetEnabled"]), true, false));
                }
            }
            return result;
        }

        public string GetTempPath()
        {
            using (var searcher = new ManagementObjectSearcher(scope, new ObjectQuery("SELECT WindowsDirectory FROM Win32_OperatingSystem")))
            {
                foreach (ManagementBaseObject os in searcher.Get())
                {
                    // The first operating system row gives the Windows folder, with Temp appended;
                    // null is returned only if the query gives no row.
                    return Path.Combine(Convert.ToString(os["WindowsDirectory"]), "Temp");
                }
            }
            return null;
        }

        public IFile CreateFileAccessor(string fileName)
        {
            return new LocalMachineAccess.LocalFile(Host, fileName, SharePath(fileName));
        }

        public IFile CreateFileAccessor(string fileName, FileMode fileMode)
        {
            IFile file = CreateFileAccessor(fileName);
            file.Open(fileMode);
            return file;
        }

        /// <summary>C:\Windows\Temp\x on the host is \\host\C$\Windows\Temp\x here.</summary>
        private string SharePath(string fileName)
        {
            // fileName must begin with a drive letter and colon, since character 0 becomes the
            // share name and character 1 is dropped.
            return string.Format(@"\\{0}\{1}${2}", Host, fileName.Substring(0, 1), fileName.Substring(2));
        }
    }
}
