using Ixdalin.Cctv.VideoApi.Device;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData
{
    /// <summary>
    /// A device of the wizard: what the scan or the configuration describes (its descriptor), with the credentials the
    /// wizard has for it and whether they were accepted.
    /// </summary>
    public interface IDevice
    {
        IDeviceData DeviceDescriptor { get; }

        string UserName { get; set; }

        string Password { get; set; }

        AuthenticationState Authenticated { get; set; }

        /// <summary>Whether the device's user name is the system's (not the user's to choose).</summary>
        bool HasSystemUserName { get; }

        int VideoInputs { get; set; }

        Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.GenericCapabilities Capabilities { get; set; }
    }

    /// <summary>Whether the wizard could log on to a device with the credentials it has.</summary>
    public enum AuthenticationState
    {
        NotYetCheckedAtCurrentPage,
        Authenticated,
        AuthenticationRequired,
        EmptyPassword,
        InitPasswordMode,
    }

    /// <summary>A video input of a device: its index, name and how many of its streams take a recording quality.</summary>
    public class CameraModel
    {
        public CameraModel(int index, string name, int qualityAssignableStreams)
        {
            Index = index;
            Name = name;
            QualityAssignableStreams = qualityAssignableStreams;
        }

        public int Index { get; }

        public string Name { get; }

        public int QualityAssignableStreams { get; }
    }
}
