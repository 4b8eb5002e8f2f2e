using Ixdalin.VideoSDK.GCALib;

namespace Ixdalin.Vms.Config.RecordingSettings
{
    /// <summary>
    /// Interface of a class that represents a dome setting in the task panel.
    /// </summary>
    internal interface IDomeSettings
    {
        /// <summary>
        /// Execute a dome setting, like move the camera to a specific position or execute an AUX command.
        /// </summary>
        /// <param name="cameraController">The dome camera, CCTV device.</param>
        void Execute(ICameraController cameraController);

        /// <summary>
        /// Save the result of a dome setting.
        /// </summary>
        /// <param name="cameraController">The dome camera, CCTV device.</param>
        void Save(ICameraController cameraController);

        /// <summary>
        /// Rename the dome setting.
        /// </summary>
        void Rename();

        /// <summary>
        /// Delete the dome setting.
        /// </summary>
        void Delete();

        /// <summary>
        /// Update the dome setting in the repository.
        /// </summary>
        void UpdateRepository();
    }
}
