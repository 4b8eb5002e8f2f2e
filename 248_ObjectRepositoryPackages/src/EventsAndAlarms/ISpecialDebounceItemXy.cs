/*
 * Declares a debounce entry tied to a device by its Guid and display name.
 */
namespace ObjectRepository.Packages.EventsAndAlarms
{
    using System;

    public interface ISpecialDebounceItemXy
    {
        Guid Id { get; }
        int DebounceTime { get; set; }
        Guid DeviceId { get; }
        string DeviceDisplayName { get; }
    }
}
