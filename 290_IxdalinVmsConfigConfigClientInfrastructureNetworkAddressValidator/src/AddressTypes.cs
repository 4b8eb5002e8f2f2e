using System;

namespace Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator
{
    /// <summary>
    /// The kind of device a network address belongs to; decides whether two devices may share an address
    /// (AddressTypesExtensions.IsEqualAddressOk compares single kinds). Flags, so a search can name several kinds.
    /// The scan's names for a kind (VrmPrimary, StorageGateway, Dvr, VIDOSNVR, OnvifEncoder) are the same values as
    /// the kinds the validator gives the configured devices, so a scanned device is checked like a configured one.
    /// </summary>
    [Flags]
    public enum AddressTypes
    {
        Unspecified = 0,
        Encoder = 1 << 0,
        Decoder = 1 << 1,
        Vrm = 1 << 2,
        VrmFailover = 1 << 3,
        StreamingGateway = 1 << 4,
        DvrServer = 1 << 5,
        LocalStorageDevice = 1 << 6,
        Workstation = 1 << 7,
        SnmpTrapManager = 1 << 8,
        DiBosServer = 1 << 9,
        AutoDetected = 1 << 10,
        OnvifDevice = 1 << 11,
        AccessControlLprEntryReader = 1 << 12,
        AccessControlSystemDevice = 1 << 13,

        /// <summary>Configuration address of an access control system.</summary>
        ConfigUrl = 1 << 14,

        /// <summary>Event address of an access control system.</summary>
        EventUrl = 1 << 15,

        VrmPrimary = Vrm,
        StorageGateway = StreamingGateway,
        Dvr = DvrServer,
        VIDOSNVR = LocalStorageDevice,
        OnvifEncoder = OnvifDevice,

        /// <summary>A VIDOS NVR's own address, as 123's VidosCreator validates it (the scan's VIDOSNVR).</summary>
        ToplevelByAddress = LocalStorageDevice,
        /// <summary>The NVR menus' names: any device's address (Ip, Lan) and a VIDOS NVR's.</summary>
        Ip = AllDevices,
        Lan = AllDevices,
        Vidos = VIDOSNVR,

        /// <summary>The address of a generic (Any) encoder, as the live-only extension names it.</summary>
        NetworkAddress = AutoDetected,

        /// <summary>The failover VRM dialog's names (111): a typed host and a scanned URL's authority, of any device.</summary>
        Host = AllDevices,
        Address = AllDevices,

        /// <summary>Every kind of device.</summary>
        AllDevices = Encoder | Decoder | Vrm | VrmFailover | StreamingGateway | DvrServer | LocalStorageDevice | Workstation
                     | SnmpTrapManager | DiBosServer | AutoDetected | OnvifDevice | AccessControlLprEntryReader | AccessControlSystemDevice,

        /// <summary>Every kind of device and every access control system address.</summary>
        All = AllDevices | ConfigUrl | EventUrl,
    }
}
