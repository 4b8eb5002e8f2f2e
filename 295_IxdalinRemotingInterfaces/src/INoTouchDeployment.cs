using System;
using System.IO;

namespace Ixdalin.Remoting.Interfaces
{
    /// <summary>
    /// The central server's update service (remoting object "NoTouchDeploymentService.rem"): clients
    /// compare their version with <see cref="UpdateVersion"/> and download the files of the
    /// server's update directory piece by piece.
    /// </summary>
    public interface INoTouchDeployment
    {
        /// <summary>
        /// The version the update directory holds (0.0.0.0 when there is none).
        /// </summary>
        Version UpdateVersion { get; }

        /// <summary>
        /// Every file of the update directory and its subdirectories.
        /// </summary>
        FileInfo[] Files { get; }

        /// <summary>
        /// Up to <paramref name="count"/> bytes of the file from <paramref name="index"/> on; null for a
        /// file outside the update directory.
        /// </summary>
        byte[] GetFileData(string fileName, int index, int count);

        /// <summary>
        /// Closes the files opened by GetFileData.
        /// </summary>
        void CleanUp();
    }
}
