using System.Collections.Generic;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.AddEditDialog;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.GlobalChapPassword
{
    /// <summary>The "Set global CHAP password" dialog's data: the new password and the devices that take it.</summary>
    public class GlobalChapPasswordEditorModel
    {
        public PasswordEditModel PasswordModel { get; set; }

        public IList<DeviceDataModel> DeviceDataModels { get; } = new List<DeviceDataModel>();
    }

    /// <summary>One device of the dialog: how to reach it, its kind, its configured object and its CHAP password.</summary>
    public class DeviceDataModel
    {
        public DeviceDataModel(string deviceDisplayName, string deviceTypeDisplayName, string protocol, string networkAddress, string userName,
            string password, ChapPasswordDeviceTypes chapPasswordDeviceType, object deviceDataObject, string chapPassword, bool isSupported)
        {
            DeviceDisplayName = deviceDisplayName;
            DeviceTypeDisplayName = deviceTypeDisplayName;
            Protocol = protocol;
            NetworkAddress = networkAddress;
            UserName = userName;
            Password = password;
            ChapPasswordDeviceType = chapPasswordDeviceType;
            DeviceDataObject = deviceDataObject;
            ChapPassword = chapPassword;
            IsSupported = isSupported;
        }

        public string DeviceDisplayName { get; }

        public string DeviceTypeDisplayName { get; }

        public string Protocol { get; }

        public string NetworkAddress { get; }

        public string UserName { get; }

        public string Password { get; }

        public ChapPasswordDeviceTypes ChapPasswordDeviceType { get; }

        /// <summary>The configured object (VRM, storage, encoder, decoder, gateway) the password is saved to.</summary>
        public object DeviceDataObject { get; }

        public string ChapPassword { get; set; }

        public bool IsSupported { get; }
    }

    /// <summary>The result of setting the CHAP password on one device; the dialog sorts by it, highest first.</summary>
    public enum ChapPasswordStatus
    {
        None,
        AlreadySet,
        Success,
        NotSupported,
        Error,
        Canceled,

        // The names 132's CHAP password setters give the same states.
        UpdateSuccess = Success,
        UpdateSkip = AlreadySet,
        AlreadyUpdated = AlreadySet,
        UpdateFailed = Error,
        Failed = Error
    }

    /// <summary>The kinds of device that hold a CHAP password, as the model provider and the setters name them.</summary>
    public enum ChapPasswordDeviceTypes
    {
        Unknown,
        VideoDecoder,
        VideoEncoder,
        VideoStreamGateway,
        PrimaryVrm,
        SecondaryVrm,
        PrimaryFailoverVrm,
        SecondaryFailoverVrm,
        RecordingCamera,
        ESeriesMain,
        ESeriesStandby,
        EBracketMain,
        EBracketStandby,
        ExpansionUnitMain,
        ExpansionUnitStandby,
        Vrm,
        Encoder,
        Decoder
    }
}
