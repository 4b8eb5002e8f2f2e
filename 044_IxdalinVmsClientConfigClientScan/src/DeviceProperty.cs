namespace Ixdalin.Vms.Client.ConfigClient.Scan
{
    /// <summary>
    /// Keys for extra scan data. The values have no declared numbers, so inserting a member shifts
    /// all later ones.
    /// </summary>
    public enum DeviceProperty
    {
        Url,
        AllUrls,
        SupportsHttps,
        VrmVersion,
        VrmType,
        VrmRole,
        MasterVrm,
        CapabilitesReadResult,
        Capabilites,
        NumberOfVideoInputs,
        NumberOfAudioInputs,
        VBrickChannelData,
        AuthenticationState,
        ChannelsAssignedOnStreamingGateway,
        VrmSubmodelType,
    }
}
