namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Information about the type of a recorder.
    /// </summary>
    public interface IRecorderType
    {
        /// <summary>Gets a value indicating whether the recorder can be accessed through the video API.</summary>
        bool IsVideoApiCompatible { get; }

        /// <summary>Gets the protocol of the recorder.</summary>
        string Protocol { get; }

        /// <summary>Gets the device type name.</summary>
        string DeviceType { get; }

        /// <summary>Gets the kind of recorder.</summary>
        RecorderDeviceType RecorderDeviceType { get; }
    }
}
