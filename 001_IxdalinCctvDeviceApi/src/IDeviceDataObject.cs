using System;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Holds properties that every device has in common
    /// </summary>
    public interface IDeviceDataObject
    {
        /// <summary>
        /// Gets the identifier of this object
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Gets the server identifier
        /// </summary>
        Guid ServerId { get; }

        /// <summary>
        /// True if the device is bypassed
        /// </summary>
        bool IsBypassed { get; }
    }
}
