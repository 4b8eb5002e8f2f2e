/*
 * Declares a device that reports the number of its video input.
 */
namespace ObjectRepository.Packages.Nvr
{
    using System;

    public interface IDeviceWithVideoInput
    {
        Int32 InputNumber { get; }
    }
}
