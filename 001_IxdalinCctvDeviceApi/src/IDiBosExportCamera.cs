namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Holds the information of a exported DiBos camera
    /// </summary>
    public interface IDiBosExportCamera : ICamera
    {
        /// <summary>
        /// Gets the DiBos Id.
        /// </summary>
        long DibosId { get; }
    }
}
