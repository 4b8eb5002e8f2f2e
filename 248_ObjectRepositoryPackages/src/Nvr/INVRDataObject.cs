/*
 * Declares an assembly-internal recorder data object. It joins the device API's recorder
 * interfaces with a redundant partner, an assignment state, its ids and name, encoder adding and a
 * camera limit check.
 */
namespace ObjectRepository.Packages.Nvr {
    using Ixdalin.Cctv.DeviceApi;
    using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
    using Ixdalin.Cctv.DeviceApi.Config;
    using ObjectRepository.Packages.Vms;
    using System;

    internal interface INVRDataObject : IConfigurableRecorder, IRecorder, INetworkDevice {
        RedundantNVRDataObject RedundantNVR { get; set; }

        AssignmentState AssignmentState { get; set; }

        Guid Id { get; }

        String DisplayName { get; set; }

        Guid ServerId { get; }

        void AddEncoder(EncoderDeviceDataObject encoder);

        Boolean IsCameraLimitReached();
    }
}
