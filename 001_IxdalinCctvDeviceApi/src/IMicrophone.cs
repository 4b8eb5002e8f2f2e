using System;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Audio input of a camera.
    /// </summary>
    public interface IMicrophone
    {
        /// <summary>Gets the ID of the microphone.</summary>
        Guid ID { get; }

        /// <summary>Gets the type of the device the microphone belongs to.</summary>
        ICameraType Type { get; }

        /// <summary>Gets the input number.</summary>
        int InputNumber { get; }
    }
}
