using System;
using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository;
using ObjectRepository.Packages.Dvr;

namespace Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator
{
    // The validator's contracts, written from their implementations in 095 and the callers in the
    // configuration client's extensions.

    /// <summary>Which form of network address a field accepts.</summary>
    public enum AllowedNetworkAddressesEnum
    {
        Any = 0,
        Ipv4,
        Ipv4WithoutSubnetMask,
        Ipv4SubnetMask,
        Hostname,
        Ipv4WithoutSubnetMaskAndHostname,
        HostNameAsIpAddress,
        Uri
    }

    /// <summary>One thing wrong with a network address: how bad, why, and the device or servers in the way.</summary>
    public class ValidationIssue
    {
        public enum IssueLevel
        {
            Warning,
            Error
        }

        public enum IssueCause
        {
            InvalidAddress,
            UsedByDevice,
            UsedByOtherAddress
        }

        public ValidationIssue(IssueLevel level, IssueCause cause, string networkAddress, string controllingServerNames, object device)
        {
            Level = level;
            Cause = cause;
            NetworkAddress = networkAddress;
            ControllingServerNames = controllingServerNames;
            Device = device;
        }

        public IssueLevel Level { get; }

        public IssueCause Cause { get; }

        public bool IsError => Level == IssueLevel.Error;

        public string NetworkAddress { get; }

        /// <summary>The servers (comma separated) that already control the address.</summary>
        public string ControllingServerNames { get; }

        /// <summary>The configured device that already uses the address.</summary>
        public object Device { get; }
    }

    public interface INetworkAddressValidator
    {
        AllowedNetworkAddressesEnum DefaultAllowedNetworkAddresses { get; set; }

        IEnumerable<ValidationIssue> Validate(string networkAddress, AddressTypes type, Predicate<ValidationIssue.IssueCause> shouldConsider);

        IEnumerable<ValidationIssue> Validate(string networkAddress, AddressTypes type, AllowedNetworkAddressesEnum allowedAddresses, Predicate<ValidationIssue.IssueCause> shouldConsider);
    }

    public interface INetworkAddressValidatorFactory
    {
        INetworkAddressValidator Create(IObjectBroker broker);
    }

    /// <summary>The network devices whose addresses a new address is checked against.</summary>
    public interface INetworkDevicePool
    {
        IEnumerable<INetworkDevice> Devices { get; }
    }

    /// <summary>A DVR's network camera found by its address.</summary>
    public class DvrNetworkCameraInfo
    {
        public DvrCameraDataObject Camera { get; set; }

        public string CameraDisplayName { get; set; }

        public DvrServerDeviceDataObject Recorder { get; set; }

        public string RecorderDisplayName { get; set; }

        public string RealNetworkAddress { get; set; }
    }

    /// <summary>A DVR that records a network camera.</summary>
    public class DvrInfo
    {
        public string DisplayName { get; set; }

        public DvrServerDeviceDataObject Recorder { get; set; }
    }

    public interface IDvrNetworkCameraFinder
    {
        bool TryGetDvrNetworkCameras(string networkAddress, out List<DvrNetworkCameraInfo> dvrNetworkCameraInfos);

        bool TryGetDvrNetworkCameraRecorders(string cameraNetworkAddress, out List<DvrInfo> dvrInfos);
    }

    public interface IDvrNetworkCameraFinderFactory
    {
        IDvrNetworkCameraFinder Create(IObjectBroker broker);
    }
}
