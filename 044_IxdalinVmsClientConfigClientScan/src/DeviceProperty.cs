/*
 * Keys for the extra values a scan collects per device, used in ScannedDeviceData.AdditionalData
 * and in AddDataToDevice calls.
 */
namespace Ixdalin.Vms.Client.ConfigClient.Scan
{
    public enum DeviceProperty
    {
        /// <summary>
        /// Values are implicit and start at 0 in declaration order, so inserting a member renumbers
        /// every later member.
        /// </summary>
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
        OnvifCapabilities,
        Vrm_Port,
        Vrm_SecureConnectionPort,
        /// <summary>The scan wizard's (045) names of the keys above.</summary>
        Authentication = AuthenticationState,
        Capabilities = Capabilites,
        DeviceCapabilities = Capabilites,
        /// <summary>
        /// Aliases are the same key, not new ones: Capabilities, DeviceCapabilities and
        /// VariantListId all equal Capabilites (8), so a dictionary entry written under one name is
        /// overwritten through another.
        /// </summary>
        VariantListId = Capabilites,
        ConnectionResult = CapabilitesReadResult,
        ChannelData = VBrickChannelData,
        VBrickDecoderChannels = VBrickChannelData,
        InternalSoftWareVersion = VrmVersion,
        NumVideoInputs = NumberOfVideoInputs,
        Registration_ProductSubType = VrmSubmodelType,
        Vrm_Type = VrmType,
        UrlPath = Url,
    }
}
