using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities
{
    // Written from the callers (EncoderCapabilities, GenericCapabilities, 167/168 RCP+ capabilities, 153's updaters).
    public interface IDeviceCapabilities
    {
        IDeviceCapabilities Clone();

        bool BelongsToSameDeviceCategory(GenericCapabilities capabilities);

        CanCopyFromResult CanCopyFrom(GenericCapabilities capabilities, ICapabilitiesDefaultDataProvider dataProvider);
    }

    public interface ISubDeviceCapabilities
    {
    }

    public interface IVideoCodecCapabilities
    {
    }

    /// <summary>The defaults for a hardware id when a device reports no codec pairs.</summary>
    public interface ICapabilitiesDefaultDataProvider
    {
        IEnumerable<CodecPair> GetDefaultCodecPairs(int hardwareId, bool hasAudio, int variantId);

        bool SupportsDeviceVideoJetConnectSpeaker(int hardwareId);
    }

    /// <summary>What copying newly read capabilities over the stored ones would do.</summary>
    public enum CanCopyFromResult
    {
        Yes,
        Nochange,
        WillChange,
        WillFail
    }

    // The numbers follow the repository's DevicePlatformEnum (248); the RCP+ platform number is cast to it.
    public enum GenericDevicePlatformEnum
    {
        Undefined = 0,
        Cpp3p5 = 1,
        Cpp4 = 2,
        Cpp5 = 4,
        Cpp6 = 5,
        Cpp7 = 6,
        Cpp73 = 7,
        Unknown = 255
    }

    public enum GenericDeviceFamilyEnum
    {
        None = 0,
        Family1 = 1,
        Family2 = 2,
        Family3 = 3,
        Cpp4 = 4,
        Cpp5 = 5,
        Cpp6 = 6,
        Cpp7 = 7,
        Vsg = 8,
        LegacyDevice = 9,
        Unknown = 255
    }

    // The numbers follow the repository's EncoderPlatformEnum (248).
    public enum GenericEncoderPlatformEnum
    {
        Unknown = 0,
        Other = 1,
        Cpp4Sd640X480 = 2,
        Cpp4Sd4CifDome = 3,
        Cpp4Hd720P30 = 4,
        Cpp4Hd720P60 = 5,
        Cpp4Hd1080P30 = 6,
        Cpp4Hd1080P30Dome = 7,
        Cpp4MpP12 = 8,
        Cpp5Sd4Cif = 9,
        Cpp6UltraHd = 10,
        OtherHd = 11,
        Cpp6Mp5Ratio16To9 = 12,
        Cpp6Mp5Ratio4To3 = 13,
        Cpp6Hd1080P30 = 14,
        Cpp6Mp12Ration4To3 = 15,
        Cpp73Hd1080P30 = 16,
        Cpp73UltraHd = 17,
        Cpp73Mp5 = 18
    }

    public enum GenericRecordingCapabilityEnum
    {
        None = 0,
        NotAvailable = 1,
        Unknown = 2
    }

    // The numbers of the device's panoramic mode (001's PanoramicMode).
    public enum GenericPanoramicMode
    {
        NoPanoramicMode = 0,
        DevicePanoramic = 1
    }

    /// <summary>Where and how to reach a device whose capabilities are read.</summary>
    public class ConnectionArg
    {
        public ConnectionArg(string protocol, string ipAddress, string password)
        {
            Protocol = protocol;
            IpAddress = ipAddress;
            Password = password;
        }

        public string Protocol { get; }

        public string IpAddress { get; }

        public string Password { get; }
    }

    public enum RetrieveResult
    {
        Success,
        NoMatch,
        DeviceAuthenticationFailed,
        NotSupported
    }

    /// <summary>Reads what devices can do (168's RcppReadDeviceCapabilities).</summary>
    public interface ICapabilitiesReader
    {
        GenericCapabilities RetrieveDeviceData(ConnectionArg connectionArg);

        Dictionary<string, GenericCapabilities> RetrieveDeviceData(ConnectionArg[] ipAddress);

        void RetrieveDeviceDataAsynchronously(ConnectionArg connectionArg, Action<RetrieveResult, GenericCapabilities> callback);
    }
}

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities
{
    /// <summary>What a software version check of a device found.</summary>
    public enum CheckSoftwareVersionResultEnum
    {
        CorrectSoftwareVersion,
        WrongSoftwareVersion
    }

    /// <summary>
    /// Checks the software version of devices (e.g. a video streaming gateway) reached with the given connections.
    /// </summary>
    public interface ICheckSoftwareVersion
    {
        /// <summary>The result and the version read; versionUndetermined is set when no version could be read.</summary>
        System.Tuple<CheckSoftwareVersionResultEnum, string> Check(ConnectionArg[] connectionArgs, int timeoutMsec, out bool versionUndetermined);
    }
}
