using System.Collections.Generic;
using System.IO;

namespace Ixdalin.Vms.Config.PortMapping.RrasConfiguration.MachineAccess
{
    /// <summary>
    /// Receives the exit code of a program launched asynchronously.
    /// </summary>
    public delegate void ProcessFinishedDelegate(int exitCode);

    /// <summary>
    /// Executes programs and reaches files on one remote machine.
    /// </summary>
    internal interface IMachineAccess
    {
        /// <summary>
        /// Gets the name of the remote system.
        /// </summary>
        string Host { get; }

        /// <summary>
        /// Executes the given program.
        /// </summary>
        /// <param name="command">The program to launch.</param>
        /// <param name="arguments">The command-line arguments to the program.</param>
        /// <param name="callback">
        /// The action to invoke as soon as the program execution has finished.
        /// This method must be invoked from a GUI thread.
        /// </param>
        void ExecuteAsynchronously(string command, string arguments, ProcessFinishedDelegate callback);

        /// <summary>
        /// Executes the given program.
        /// </summary>
        /// <param name="command">The program to launch.</param>
        /// <param name="arguments">The command-line arguments to the program.</param>
        /// <returns>The return code of the program.</returns>
        int Execute(string command, string arguments);

        /// <summary>
        /// Retrieves a list with all network interfaces of the remote system.
        /// </summary>
        /// <returns>A list of network interfaces.</returns>
        ICollection<NetworkInterfaceInfo> GetNetworkInterfaces();

        /// <summary>
        /// Get the "TEMP" path (or equivalent) on the remote system.
        /// </summary>
        /// <returns>Path to a directory suitable for temporarily storing files.</returns>
        string GetTempPath();

        /// <summary>
        /// Creates an open file on the remote system with the given path.
        /// </summary>
        /// <param name="fileName">The path to the file.</param>
        /// <returns>A file accessor instance to the file.</returns>
        IFile CreateFileAccessor(string fileName);

        /// <summary>
        /// Create an open file on the remote system with the given path.
        /// The file's content is overwritten if it exists.
        /// </summary>
        /// <param name="fileName">The path to the file.</param>
        /// <param name="fileMode">The <see cref="FileMode"/>.</param>
        /// <returns>A file accessor instance to the file.</returns>
        IFile CreateFileAccessor(string fileName, FileMode fileMode);
    }
}
