/*
 * Outcomes of a storage discovery; NoError is 0, the default value.
 */
namespace Ixdalin.Vms.Client.ConfigClient.Scan.VrmStorageDiscovery.Interfaces
{
    public enum StorageDiscoveryError
    {
        NoError,
        RcpError,
        XmlParseError,
        RemoteStorageConnectionFailure,
        RemoteStorageIsNotReadyForRecording,
    }
}
