/*
 * Drives RRAS NAT setup on a machine reached through IMachineAccess. It checks for netsh and for
 * remote file access, writes netsh scripts into the remote temp directory, runs them one after
 * another through cmd, and then removes them. In ConfigurePortMappings, CreateScriptFiles writes
 * an init script plus one script per slice of mappings. ExecuteScript runs each script and sends
 * its console output to a sibling .out file, and DeleteScriptFiles removes both files. The remote
 * temp path is fetched once and cached; since Path.Combine throws on a null path,
 * IsFileAccessAvailable is the check that confirms it exists before configuring.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixdalin.Vms.Config.PortMapping.RrasConfiguration.Data;
using Ixdalin.Vms.Config.PortMapping.RrasConfiguration.MachineAccess;
using log4net;

namespace Ixdalin.Vms.Config.PortMapping.RrasConfiguration.Configurator
{
    /// <summary>
    /// Configures RRAS port mappings on a remote system.
    /// </summary>
    internal class RrasConfigurator
    {
        /// <summary>
        /// At most 50 mappings go into one script; 120 mappings give slices of 50, 50 and 20, so
        /// three mapping scripts follow the init script.
        /// </summary>
        private const int MappingSliceLength = 50;
        /// <summary>
        /// Appended to a script path to name the file that receives its redirected console output;
        /// DeleteScriptFiles removes it together with the script.
        /// </summary>
        private const string OutputFileSuffix = ".out";

        private static readonly ILog Logger = LogManager.GetLogger(typeof(RrasConfigurator));

        private readonly IMachineAccess machine;
        /// <summary>
        /// Cached result of machine.GetTempPath; while the machine returns null it stays null and
        /// is requested again on the next access.
        /// </summary>
        private string tempPath;

        public RrasConfigurator(IMachineAccess machine)
        {
            this.machine = machine;
        }

        private string TempPath
        {
            get
            {
                if (tempPath == null)
                {
                    tempPath = machine.GetTempPath();
                }
                return tempPath;
            }
        }

        /// <summary>
        /// Checks if the RRAS service is available on remote system.
        /// </summary>
        /// <returns>True if the service is available, false otherwise.</returns>
        public bool IsRrasAvailable()
        {
            const string command = "netsh";
            const string args = "routing ip nat";
            // Exit code 0 from netsh in the routing ip nat context counts as RRAS present; any
            // other exit code counts as unavailable.
            return machine.Execute(command, args) == 0;
        }

        /// <summary>
        /// Checks if file access is available on remote system.
        /// </summary>
        /// <returns>True if file access is available, false otherwise.</returns>
        public bool IsFileAccessAvailable()
        {
            try
            {
                if (TempPath == null)
                {
                    Logger.WarnFormat("No TEMP path available on {0}", machine.Host);
                    return false;
                }

                // A GUID-named file opened with CreateNew proves the temp directory is writable,
                // because CreateNew fails if the name exists. The file is deleted before disposal
                // so nothing is left behind, and any exception on the way is logged and reported
                // as false.
                using (IFile file = machine.CreateFileAccessor(Path.Combine(TempPath, "test-" + Guid.NewGuid()), FileMode.CreateNew))
                {
                    file.Delete();
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.Warn($"no file access available: {e.Message}", e);
                return false;
            }
        }

        /// <summary>
        /// Retrieves a list of network interfaces from the remote system.
        /// </summary>
        /// <returns>A collection of network interface descriptions.</returns>
        public ICollection<NetworkInterfaceInfo> GetNetworkInterfaces()
        {
            return machine.GetNetworkInterfaces();
        }

        /// <summary>
        /// Writes all scripts first, then runs them in order, stopping at the first failing script
        /// or as soon as progressCallback returns false. The callback gets the percentage of
        /// scripts done by integer division, e.g. 25, 50, 75, 100 for four scripts. Returns true
        /// only when every script ran and the callback never asked to stop.
        /// </summary>
        public bool ConfigurePortMappings(NetworkInterfaceInfo networkInterface, ICollection<MappingEntry> mappings, Func<int, bool> progressCallback)
        {
            const string ScriptFileTemplate = @"gartevo_rras_config_{0}.netsh";
            // The {0} placeholder survives Path.Combine and is filled with the script counter in
            // CreateScriptFiles, giving names ending in _0, _1 and so on.
            string fileNameTemplate = Path.Combine(TempPath, ScriptFileTemplate);

            IList<string> scriptFiles = CreateScriptFiles(networkInterface, mappings, fileNameTemplate);
            try
            {
                int scriptCounter = 0;
                foreach (string file in scriptFiles)
                {
                    bool successful = ExecuteScript(file);
                    if (!successful)
                    {
                        return false;
                    }
                    if (!progressCallback(++scriptCounter * 100 / scriptFiles.Count))
                    {
                        Logger.Info("Abort configuration due to user request");
                        return false;
                    }
                }

                return true;
            }
            finally
            {
                // Runs after success, failure, abort or an exception, so once the scripts were
                // written they and their .out files are removed in every case.
                DeleteScriptFiles(scriptFiles);
            }
        }

        private bool ExecuteScript(string fileName)
        {
            string scriptOutputFileName = fileName + OutputFileSuffix;

            // Output redirection needs a shell, so netsh runs under cmd /c and writes its console
            // output to the .out file that is read back on failure.
            const string CommandTemplate = @"/c netsh exec ""{0}"" > ""{1}""";
            string arguments = string.Format(CommandTemplate, fileName, scriptOutputFileName);

            Logger.DebugFormat("Executing netsh script on host {0}: {1}", machine.Host, fileName);
            int result = machine.Execute("cmd", arguments);
            if (result != 0)
            {
                Logger.WarnFormat("Retrieved exit code {0} for script {1} on host {2}", result, fileName, machine.Host);
                // Reading the output is best effort: if it cannot be opened that is logged, and
                // the script still counts as failed.
                try
                {
                    Logger.Info("Script console output:\r\n" + ReadFile(scriptOutputFileName));
                }
                catch (Exception ex)
                {
                    Logger.InfoFormat("Could not access the script console output (reason: {0})", ex.Message);
                }
                return false;
            }
            return true;
        }

        private IList<string> CreateScriptFiles(NetworkInterfaceInfo networkInterface, ICollection<MappingEntry> mappings, string fileNameTemplate)
        {
            var list = new List<string>();

            int scriptCounter = 0;
            // Script 0 always holds the init script, so it runs before any mapping script; with no
            // mappings the list holds only this file.
            using (IFile file = machine.CreateFileAccessor(string.Format(fileNameTemplate, scriptCounter++), FileMode.Create))
            using (var writer = new StreamWriter(file.Stream))
            {
                Logger.DebugFormat("Writing initial config script to host {0}: {1}", file.Host, file.Path);
                WriteInitScript(writer, networkInterface.Name);
                list.Add(file.Path);
            }
            // Each slice gets its own file with the next counter value, and the list keeps files
            // in write order, which is the order ConfigurePortMappings runs them.
            foreach (IEnumerable<MappingEntry> slice in Slice(mappings, MappingSliceLength))
            {
                using (IFile file = machine.CreateFileAccessor(string.Format(fileNameTemplate, scriptCounter++), FileMode.Create))
                using (var writer = new StreamWriter(file.Stream))
                {
                    Logger.DebugFormat("Writing config script to host {0}: {1}", file.Host, file.Path);
                    WriteMappingsScript(writer, networkInterface.Name, slice);
                    list.Add(file.Path);
                }
            }
            return list;
        }

        private void DeleteScriptFiles(IEnumerable<string> fileList)
        {
            try
            {
                Logger.Debug("Deleting script files");
                // Deletes each script and then its .out file; the try wraps the whole loop, so the
                // first delete that throws ends cleanup and the error is only logged.
                foreach (string file in fileList)
                {
                    using (IFile accessor = machine.CreateFileAccessor(file))
                    {
                        accessor.Delete();
                    }
                    using (IFile accessor = machine.CreateFileAccessor(file + OutputFileSuffix))
                    {
                        accessor.Delete();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WarnFormat("error while deleting temporary files on host {0}: {1}", machine.Host, e.Message);
            }
        }

        private string ReadFile(string fileName)
        {
            using (IFile file = machine.CreateFileAccessor(fileName, FileMode.Open))
            using (var reader = new StreamReader(file.Stream))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Groups the sequence into lists of sliceLength items, with a shorter last list for the
        /// remainder and no list at all for empty input. A new list is started after each yield so
        /// a list already handed out is never changed.
        /// </summary>
        private static IEnumerable<IEnumerable<T>> Slice<T>(IEnumerable<T> list, int sliceLength)
        {
            var workingList = new List<T>(sliceLength);
            foreach (T entry in list)
            {
                workingList.Add(entry);
                if (workingList.Count == sliceLength)
                {
                    yield return workingList;
                    workingList = new List<T>(sliceLength);
                }
            }
            if (workingList.Count > 0)
            {
                yield return workingList;
            }
        }

        private static void WriteInitScript(TextWriter script, string interfaceName)
        {
            // Inside the routing ip nat context, uninstall and install come before the global
            // settings and before the interface is added with mode=FULL; popd restores the netsh
            // context.
            script.WriteLine("pushd routing ip nat");
            script.WriteLine("uninstall");
            script.WriteLine("install");
            script.WriteLine("set global tcptimeoutmins=1440 loglevel=ERROR");
            script.WriteLine("add interface name=\"{0}\" mode=FULL", interfaceName);
            script.WriteLine("popd");
        }

        private static void WriteMappingsScript(TextWriter script, string interfaceName, IEnumerable<MappingEntry> mappings)
        {
            script.WriteLine("pushd routing ip nat");
            foreach (MappingEntry each in mappings)
            {
                script.WriteLine("add portmapping name=\"{0}\" proto=TCP publicip=0.0.0.0 publicport={1} privateip={2} privateport={3}",
                    interfaceName, each.PublicPort, each.PrivateIp, each.PrivatePort);
            }
            script.WriteLine("popd");
        }
    }
}
