/*
 * Specializes the plain-list scan wizard for ONVIF encoders. It swaps in an ONVIF authentication
 * page built with the VSDK device state pinger and false as its final flag. Moving forward from
 * that page is cancelled while any device is not yet authenticated.
 */
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.PlainList;
using Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.AuthenticateDevices;
using Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.Wizard;
using Ixdalin.Vms.DataModels.Collections;
using System.Linq;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.WizardDefinitions
{
    class LiveOnlyOnvifEncoderScanWizard : DeviceScanWizard
    {
        public LiveOnlyOnvifEncoderScanWizard(IPlainListRepositoryAdapter repositoryAdapter, IHelperObjectsProvider helperObjectsProvider) 
            : base(DeviceCategory.OnvifEncoder, repositoryAdapter, Resource.SelectEncoders, Resource.SelectDevicesDescription, helperObjectsProvider, CreateAuthDevicesViewModel)
        {
        }

        /// <summary>
        /// This runs inside the base constructor, and the handler subscribed here fires before the
        /// base class's own leave handler, which is added to the same view model afterwards. So
        /// when an unauthenticated device also has forbidden password characters, the base handler
        /// replaces the NeedToAuthenticate message with the forbidden-characters message.
        /// </summary>
        private static AuthenticateDevicesViewModel CreateAuthDevicesViewModel(string title, string description, IObservableCollection<IAssignedDevice> assignedDevices, IHelperObjectsProvider helperObjectsProvider)
        {
            var vm = new AuthenticateOnvifDevicesViewModel(title, description, assignedDevices, helperObjectsProvider.VsdkDeviceStatePinger, false);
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
                if (viewModel.Devices.Any(d => d.AuthenticationState != AuthenticationState.Ok))
                {
                    e.Action = LeavePageAction.Cancel;
                    e.Message = Resource.NeedToAuthenticate;
                    return;
                }
            }
        }
    }
}
