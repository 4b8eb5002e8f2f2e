using System;
using System.ComponentModel;
using System.Net;
using Ixdalin.Vms.Shared.WebServices.Contracts.ConfigActivationService;

namespace Ixdalin.Vms.Config.DeviceCheckerFrontend.ViewModel
{
    /// <summary>The device monitor's list of devices and its refresh state.</summary>
    public interface IDeviceCheckerViewModel : INotifyPropertyChanged
    {
        BindingList<ISingleCheckedDeviceViewModel> Devices { get; }

        bool RefreshRunning { get; }

        bool ReadErrorOccurred { get; }

        void Refresh();
    }

    /// <summary>One device of the device monitor.</summary>
    public interface ISingleCheckedDeviceViewModel
    {
        IPEndPoint NetworkAddress { get; }

        string DisplayName { get; }

        DateTime TimeStamp { get; }

        ConfigurationStates State { get; }

        string AdditionalInformation { get; }
    }
}
