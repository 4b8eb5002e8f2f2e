/*
 * Runs the RRAS configuration commands, lists network interfaces and opens files on the machine
 * the program runs on. Commands start as hidden processes without the shell, optionally from the
 * 64-bit system folder, and are either waited for or reported through a callback. Files are opened
 * through LocalFile, which the remote access class also uses with a share path.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;

namespace Ixdalin.Vms.Config.PortMapping.RrasConfiguration.MachineAccess
{
    /// <summary>Runs commands and accesses files on this machine.</summary>
    internal class LocalMachineAccess : IMachineAccess
    {
        /// <summary>Runs commands from the 64-bit system folder (Sysnative) when this is a 32-bit process on a 64-bit OS.</summary>
        public bool Enable64BitProcesses { get; set; }

        public string Host { get { return "localhost"; } }

        public void ExecuteAsynchronously(string command, string arguments, ProcessFinishedDelegate callback)
        {
            // Without EnableRaisingEvents the Exited event never fires; the callback then runs on
            // the thread that raises Exited, not on the caller's thread.
            var process = new Process { StartInfo = CreateStartInfo(command, arguments), EnableRaisingEvents = true };
            process.Exited += (s, e) => callback(process.ExitCode);
            Start(process);
        }

        public int Execute(string command, string arguments)
        {
            using (var process = new Process { StartInfo = CreateStartInfo(command, arguments) })
            {
                Start(process);
                // Blocks the calling thread until the process ends.
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private static void Start(Process process)
        {
            try
            {
                process.Start();
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                // A process that cannot be started, for instance because the executable is
                // missing, surfaces as MachineAccessException with the file name.
                throw new MachineAccessException("cannot start " + process.StartInfo.FileName, e);
            }
        }

        private ProcessStartInfo CreateStartInfo(string command, string arguments)
        {
            string sysnative = System.Environment.ExpandEnvironmentVariables(@"%windir%\Sysnative");
            // Sysnative exists only as seen from a 32-bit process on 64-bit Windows, where it maps
            // to the real 64-bit system folder; otherwise the command is left as given.
            if (Enable64BitProcesses && System.Environment.Is64BitOperatingSystem && !System.Environment.Is64BitProcess && Directory.Exists(sysnative))
            {
                command = Path.Combine(sysnative, command);
            }
            // UseShellExecute false starts the executable directly, which CreateNoWindow needs in
            // order to hide the console.
            return new ProcessStartInfo(command, arguments) { UseShellExecute = false, CreateNoWindow = true };
        }

        public ICollection<NetworkInterfaceInfo> GetNetworkInterfaces()
        {
            var result = new List<NetworkInterfaceInfo>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Status Up becomes true in the fourth argument, and the fifth is false only for
                // loopback; the last argument is always false here.
                result.Add(new NetworkInterfaceInfo(nic.Id, nic.Name, nic.Description, nic.OperationalStatus == OperationalStatus.Up,
                    nic.NetworkInterfaceType != NetworkInterfaceType.Loopback, false));
            }
            return result;
        }

        public string GetTempPath()
        {
            return Path.GetTempPath();
        }

        public IFile CreateFileAccessor(string fileName)
        {
            return new LocalFile(Host, fileName);
        }

        public IFile CreateFileAccessor(string fileName, FileMode fileMode)
        {
            IFile file = new LocalFile(Host, fileName);
            file.Open(fileMode);
            return file;
        }

        /// <summary>A file reached through a path (local, or a UNC path of a remote machine's share).</summary>
        internal class LocalFile : IFile
        {
            private readonly string accessPath;

            public LocalFile(string host, string path) : this(host, path, path)
            {
            }

            /// <param name="accessPath">Where this machine opens the file (a remote file's share path).</param>
            public LocalFile(string host, string path, string accessPath)
            {
                Host = host;
                Path = path;
                this.accessPath = accessPath;
            }

            public string Host { get; private set; }

            public string Path { get; private set; }

            public Stream Stream { get; private set; }

            public void Open(FileMode fileMode)
            {
                // Any earlier stream is closed first, so each file holds at most one stream.
                Close();
                // Open mode gives a read-only stream; every other mode opens the file for reading
                // and writing.
                Stream = new FileStream(accessPath, fileMode, fileMode == FileMode.Open ? FileAccess.Read : FileAccess.ReadWrite);
            }

            public void Close()
            {
                if (Stream != null)
                {
                    Stream.Dispose();
                    Stream = null;
                }
            }

            public void Delete()
            {
                // The stream is closed first so this object's own handle does not block the
                // delete.
                Close();
                File.Delete(accessPath);
            }

            public void Dispose()
            {
                Close();
            }
        }
    }
}
