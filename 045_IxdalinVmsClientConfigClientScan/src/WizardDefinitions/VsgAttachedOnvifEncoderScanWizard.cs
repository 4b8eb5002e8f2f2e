/*
 * Adapts the VRM subdevice scan wizard to ONVIF encoders. It supplies the base class with an ONVIF
 * authentication page that uses the VSDK device state pinger. Moving forward from that page is
 * cancelled until every device reports AuthenticationState.Ok.
 */
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.VrmHierarchy;
using Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.AuthenticateDevices;
using Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.Wizard;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.DataModels.Collections;
using System.Linq;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.WizardDefinitions
{
    class VsgAttachedOnvifEncoderScanWizard : VrmSubdeviceScanWizard
    {
        public VsgAttachedOnvifEncoderScanWizard(IVrmSubdeviceRepositoryAdapter repositoryAdapter, IHelperObjectsProvider helperObjectsProvider)
            : base(DeviceCategory.OnvifEncoder, Resource.SelectEncoders, Resource.SelectDevicesDescription, true, repositoryAdapter, helperObjectsProvider, CreateAuthDevicesViewModel)
        {
        }

        /// <summary>
        /// Unlike LiveOnlyOnvifEncoderScanWizard, this creates the view model with true as its last
        /// argument. The leave handler is attached here, so it is already in place when the base
        /// class receives the page.
        /// </summary>
        private static AuthenticateDevicesViewModel CreateAuthDevicesViewModel(string title, string description, IObservableCollection<IAssignedDevice> assignedDevices, IHelperObjectsProvider helperObjectsProvider)
        {
            var vm = new AuthenticateOnvifDevicesViewModel(title, description, assignedDevices, helperObjectsProvider.VsdkDeviceStatePinger, true);
            vm.OnLeave += OnLeaveAuthenticateDevicesView;
            return vm;
        }

        private static void OnLeaveAuthenticateDevicesView(object sender, LeavePageEventArgs e)
        {
            if (e.Direction == WizardMoveDirection.Forward)
            {
                // The cast holds because this static handler is only subscribed to view models
                // created in CreateAuthDevicesViewModel.
                var viewModel = (AuthenticateOnvifDevicesViewModel)sender;
                // If any device is not yet authenticated, the move is cancelled with
                // NeedToAuthenticate and the handler returns at once, so the password check below
                // is not reached in that case.
                if (viewModel.Devices.Any(d => d.AuthenticationState != AuthenticationState.Ok))
                {
                    e.Action = LeavePageAction.Cancel;
                    e.Message = Resource.NeedToAuthenticate;
                    return;
                }

                if (viewModel.Devices.Any(device => device.AuthenticationState != AuthenticationState.Ok && DeviceTreeValidationProvider.PasswordContainsForbiddenCharacters(device.Password)))
                {
                    e.Action = LeavePageAction.Cancel;
                    e.Message = DeviceTreeValidationProvider.ForbiddenPasswordCharactersMessage;
                }
            }
        }
    }
}
