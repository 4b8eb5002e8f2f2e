using System;
using System.IO;

namespace Ixdalin.Vms.Config.PortMapping.RrasConfiguration.MachineAccess
{
    /// <summary>
    /// Access to a file located on some machine.
    /// </summary>
    public interface IFile : IDisposable
    {
        /// <summary>
        /// Gets the name of the host this file is located on.
        /// </summary>
        string Host { get; }

        /// <summary>
        /// Gets the absolute path to this file including file name.
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Opens a stream on the file. File opening mode is <c>File.OpenOrCreate</c>.
        /// </summary>
        Stream Stream { get; }

        /// <summary>
        /// Opens a stream on the file for the given mode.
        /// </summary>
        /// <param name="fileMode">The <see cref="FileMode"/>.</param>
        void Open(FileMode fileMode);

        /// <summary>
        /// Closes the stream opened on this file.
        /// </summary>
        void Close();

        /// <summary>
        /// Deletes the file from the machine's disk.
        /// </summary>
        void Delete();
    }
}
