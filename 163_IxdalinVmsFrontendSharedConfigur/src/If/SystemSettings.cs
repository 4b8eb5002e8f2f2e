// The configuration API's system settings and schedule contracts, written from their implementations in 162
// (SystemSettings, VideoNetwork, PortMappingSettings, PortRange, Schedule, TaskSchedule, VcsRecordingSet).
using System.Collections.Generic;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.SystemSettings
{
    public interface ISystemSettings : Base.IConfigApiItem
    {
        /// <summary>
        /// Read-only here; ISystemSettingsManagement's setters are the way to change it.
        /// </summary>
        string DefaultPassword { get; }

        bool EnforceDefaultPassword { get; }
    }

    /// <summary>The network adapter the video network uses.</summary>
    public interface IVideoNetwork : Base.IConfigApiItem
    {
        string NetworkAdapterId { get; }

        string NetworkAdapterName { get; }

        /// <summary>
        /// A plain string; nothing in this contract parses it or checks its format.
        /// </summary>
        string LocalHostIPv4Address { get; }
    }

    public interface IPortMappingSettings : Base.IConfigApiItem
    {
        bool PortMappingEnabled { get; }

        string ServerExternalAddressOrDnsName { get; }

        string ServerLocalAddress { get; }

        /// <summary>
        /// An unordered enumeration; nothing in the contract rules out overlapping ranges.
        /// </summary>
        IEnumerable<Devices.Network.IPortRange> PortRanges { get; }
    }
}

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Network
{
    public interface IPortRange : Base.IConfigApiItem
    {
        /// <summary>
        /// Plain ints; the contract does not require Min to be no greater than Max.
        /// </summary>
        int Min { get; }

        int Max { get; }
    }
}

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Recording
{
    public interface ISchedule : Base.IConfigApiItem
    {
        int OrderBy { get; }

        string DisplayName { get; }

        bool IsDefault { get; }

        /// <summary>
        /// A method rather than a property, so an implementation may work out the answer on each
        /// call.
        /// </summary>
        bool HasTimeIntervals();
    }

    /// <summary>
    /// Adds no members to ISchedule.
    /// </summary>
    public interface ITaskSchedule : ISchedule
    {
    }

    public interface IVcsRecordingSet : Base.IConfigApiItem
    {
        string DisplayName { get; }

        bool IsDefault { get; }

        bool IsUserDefined { get; }

        /// <summary>
        /// The only writable member of this contract, and CanMotionRecording beside it is
        /// read-only.
        /// </summary>
        bool IsMotionRecording { get; set; }

        bool CanMotionRecording { get; }
    }
}
