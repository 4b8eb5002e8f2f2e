/*
 * Collects every encoder, decoder and streaming gateway of the configuration and turns each into a
 * DeviceData. Each DeviceData holds a copy of the device's address, logon and protocol, plus a
 * VcsPasswordDevice wrapper as its tag. The list goes to the default password dialog together with
 * services looked up by key. The dialog is refreshed before it is shown modally and is disposed
 * when it closes. The wrapper reads and writes straight through to the configuration object, so
 * passwords the dialog stores on the tag end up in the configuration itself.
 */
using System.Collections.Generic;
using System.Linq;
using Ixdalin.HostApplication.Api;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Config.DeviceStatePinger;
using Ixdalin.Vms.Config.VcsConfigurator.View;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer;
using ObjectRepository;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.Vcs;

namespace Ixdalin.Vms.Config.VcsConfigurator.DefaultPassword
{
    /// <summary>
    /// The host command that opens the default password dialog on the encoders, decoders and streaming gateways of the
    /// logged-on configuration ("LatestBroker"), with the password services of the wiring. VRMs are not listed: no file
    /// holds a VRM password updater.
    /// </summary>
    public class DefaultPasswordCommand : ICommand
    {
        public string Name
        {
            get { return "DefaultPassword"; }
        }

        public void Execute()
        {
            var broker = ServiceProvider.GetObject<ObjectBroker>("LatestBroker");
            // The list is ordered encoders, then decoders, then gateways. ToList runs the queries
            // once, so the dialog gets a fixed list and devices added later are not in it.
            var devices = broker.GetAllObjects<VcsEncoderDeviceDataObject>().Select(d => GetDeviceData(d, PasswordDeviceClassEnum.Encoder))
                .Concat(broker.GetAllObjects<VcsDecoderDeviceDataObject>().Select(d => GetDeviceData(d, PasswordDeviceClassEnum.Decoder)))
                .Concat(broker.GetAllObjects<VcsStreamingGatewayDataObject>().Select(d => GetDeviceData(d, PasswordDeviceClassEnum.StreamingGateway)))
                .ToList();

            using (var dialog = new DefaultPasswordDialog(broker.GetFirst<SystemSettingsDataObject>(), devices,
                ServiceProvider.GetObject<ICheckEmptyPasswordsManager>("CheckEmptyPasswordsManager"),
                ServiceProvider.GetObject<IPasswordChanger>("PasswordChanger"),
                null,
                ServiceProvider.GetObject<ICallSequencerManager>("CallSequencerManager"),
                ServiceProvider.GetObject<IApplyFeedbackDialogFactory>("ApplyFeedbackDialogFactory"),
                false))
            {
                // Called before ShowDialog, which returns only when the dialog has been closed.
                dialog.TriggerRefreshStatesAndRebuildGrid();
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// The three device types reach this method as IVcsPasswordDevice. The casts to
        /// IProtectedDevice and ISDKDevice throw InvalidCastException for an object that does not
        /// implement them. Address, user name, password and protocol are copied now, while the tag
        /// keeps reading the object later.
        /// </summary>
        private static DeviceData GetDeviceData(IVcsPasswordDevice device, PasswordDeviceClassEnum deviceClass)
        {
            return DeviceData.Builder
                .NetworkAddress(device.NetworkAddress)
                .UserName(device.UserName)
                .Password(((IProtectedDevice)device).Password)
                .Protocol(((ISDKDevice)device).Protocol)
                .Tag(new VcsPasswordDevice(device, deviceClass))
                .Create();
        }

        /// <summary>A device of the configuration, which keeps the passwords set on the device.</summary>
        private class VcsPasswordDevice : IChangePasswordAwareDevice
        {
            /// <summary>
            /// Nothing is cached: every property reads or writes this object, so values reflect the
            /// configuration at the moment of access.
            /// </summary>
            private readonly IVcsPasswordDevice device;

            public VcsPasswordDevice(IVcsPasswordDevice device, PasswordDeviceClassEnum deviceClass)
            {
                this.device = device;
                DeviceClass = deviceClass;
            }

            public string Descriptor => device.VsdkDeviceTypeName;

            public string DisplayName => device.DisplayName;

            public bool HasLiveUser => device is IVcsLivePasswordDevice;

            public PasswordDeviceClassEnum DeviceClass { get; }

            public string Protocol => ((ISDKDevice)device).Protocol;

            public string IpAddress => device.NetworkAddress;

            public string UserName => device.UserName;

            public string Password { get { return ((IProtectedDevice)device).Password; } set { ((IProtectedDevice)device).Password = value; } }

            public string UserPassword { get { return device.UserPassword; } set { device.UserPassword = value; } }

            public string LivePassword
            {
                // Null for a device without a live account; a value set on such a device is
                // dropped without error.
                get { return (device as IVcsLivePasswordDevice)?.LivePassword; }
                set
                {
                    if (device is IVcsLivePasswordDevice liveDevice)
                    {
                        liveDevice.LivePassword = value;
                    }
                }
            }
        }
    }
}
