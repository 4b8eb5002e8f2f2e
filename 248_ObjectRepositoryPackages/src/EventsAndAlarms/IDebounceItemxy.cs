/*
 * Declares a debounce entry with a read-only id, a settable debounce time and a read-only device
 * value.
 */
namespace ObjectRepository.Packages.EventsAndAlarms
{
    using ObjectRepository.Types;
    using ObjectRepository.Details;
    using ObjectRepository.Details.Serializing;
    using System;
    using ObjectRepository.Packages.Schedules;
    using ObjectRepository.Packages.Network;
    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.EventsAndAlarms;
    using ObjectRepository.Packages.Resources;
    using ObjectRepository.Packages.Nvr;
    using ObjectRepository.Packages.Vms;

    public interface IDebounceItemxy
    {
        Guid Id { get; }
        int DebounceTime { get; set; }
        /// <summary>
        /// The device is exposed as a string here, not as a data object.
        /// </summary>
        string DeviceDataObject { get; }
    }
}
