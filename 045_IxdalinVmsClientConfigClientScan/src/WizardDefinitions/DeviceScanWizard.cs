/*
 * Defines a two-page scan wizard: a selection page over the scanned devices, then an
 * authentication page. Both pages share the assignedDevices collection, which is filled from the
 * current selection when the user moves forward off the selection page. Leave handlers gate
 * navigation. A forward move can warn about configuration size or be cancelled over forbidden
 * password characters. A backward move trims the selection to the devices still shown on the
 * authentication page. The wizard's result is read from the authentication page.
 */
using System;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.PlainList;
using Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.AuthenticateDevices;
using Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.SelectDevices;
using Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.Util;
using Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.Wizard;
using Ixdalin.Vms.Client.ConfigClient.Scan.Views;
using Ixdalin.Vms.DataModels.Collections.Imp;
using Ixdalin.Vms.Config.DeviceTree;
using System.Linq;
using Ixdalin.Vms.DataModels.Collections;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.WizardDefinitions
{
    class DeviceScanWizard : ScanWizardViewModelBase
    {
        // Page 1: Select Devices
        private readonly SelectDevicesViewModel selectDevicesViewModel;

        // Page 2: Authenticate Devices
        private readonly AuthenticateDevicesViewModel authenticateDevicesViewModel;

        // Final result device set.
        private readonly IObservableCollection<IAssignedDevice> assignedDevices = new ObservableRangeCollection<IAssignedDevice>();

        /// <summary>
        /// Pages are added in order, so selection is page 1 and authentication is page 2. A
        /// supplied createAuthDevicesViewModel replaces the default authentication page and
        /// receives the whole helper provider instead of only the device state pinger. This class's
        /// own leave handler is still subscribed to whatever view model the function returns.
        /// </summary>
        public DeviceScanWizard(
            DeviceCategory deviceCategory,
            IPlainListRepositoryAdapter repositoryAdapter,
            string title,
            string description,
            IHelperObjectsProvider helperObjectsProvider,
            AuthenticateDevicesViewModelCreatorFunc createAuthDevicesViewModel = null)
            : base(repositoryAdapter, helperObjectsProvider)
        {
            // Page 1: Select Devices
            selectDevicesViewModel = new SelectDevicesViewModel(
                title,
                description,
                ScannedDevices, deviceCategory,
                repositoryAdapter.AcceptsScannedDevice);
            selectDevicesViewModel.OnLeave += OnLeaveSelectDevicesView;
            Add(selectDevicesViewModel, m => new SelectDevicesView(m));

            // Page2: Authenticate Devices
            authenticateDevicesViewModel = createAuthDevicesViewModel == null
                ? new AuthenticateDevicesViewModel(
                    Resource.AuthenticateDevices,
                    Resource.AuthenticateDevicesDescription, 
                    assignedDevices, 
                    HelperObjectsProvider.DeviceStatePinger)
                : createAuthDevicesViewModel(
                    Resource.AuthenticateDevices,
                    Resource.AuthenticateDevicesDescription,
                    assignedDevices, 
                    HelperObjectsProvider);
            authenticateDevicesViewModel.OnLeave += OnLeaveAuthenticateDevicesView;
            Add(authenticateDevicesViewModel, m => new AuthenticateDevicesView(m));
        }

        public Client.ConfigClient.ConfigSizeChecker ConfigSizeChecker { get; set; }

        public override System.Collections.Generic.IEnumerable<IAssignedDevice> Result
        {
            // Maps each row on the authentication page back to its originating IAssignedDevice.
            // The query is lazy, so it reflects the page's contents at the time it is enumerated.
            get { return authenticateDevicesViewModel.Devices.Select(d => d.Originator); }
        }

        private void OnLeaveSelectDevicesView(object sender, LeavePageEventArgs e)
        {
            if (e.Direction == WizardMoveDirection.Forward)
            {
                // Before we can switch to the next page we need to set our
                // internal device collection that traffics between page, too.
                InvokeStopScanning();
                // This is counted before synchronizing, so the size check sees the number of
                // selected devices, not the count of assignedDevices.
                int numOfSelectedDevices = selectDevicesViewModel.SelectedDevices.Count();
                SelectedDevicesToCollectionSynchronzier.SynchronizeFrom(assignedDevices, selectDevicesViewModel.SelectedDevices, HelperObjectsProvider.AssignedDeviceFactory);
                string message;
                // When no checker was assigned, the warning is skipped. Otherwise a true result
                // lets the move go ahead but shows the returned message.
                if (ConfigSizeChecker != null)
                {
                    if (ConfigSizeChecker.GetWarningBeforeAddMessage(numOfSelectedDevices, out message))
                    {
                        e.Action = LeavePageAction.ProceedWithWarning;
                        e.Message = message;
                    }
                }
            }
        }

        private void OnLeaveAuthenticateDevicesView(object sender, LeavePageEventArgs e)
        {
            if (e.Direction == WizardMoveDirection.Backward)
            {
                // Going back leaves selected only the devices whose network address is still
                // listed on the authentication page. This keeps the selection page consistent with
                // what was being authenticated.
                selectDevicesViewModel.UnselectAllExcept(authenticateDevicesViewModel.Devices.Select(device => device.NetworkAddress));
            }

            if (e.Direction == WizardMoveDirection.Forward)
            {
                // Stop here if an unauthenticated device has a password with forbidden characters.
                if (authenticateDevicesViewModel.Devices.Any(device => device.AuthenticationState != AuthenticationState.Ok && DeviceTreeValidationProvider.PasswordContainsForbiddenCharacters(device.Password)))
                {
                    // Cancel keeps the wizard on this page. Devices already in the Ok state are
                    // not subject to the password check.
                    e.Action = LeavePageAction.Cancel;
                    e.Message = DeviceTreeValidationProvider.ForbiddenPasswordCharactersMessage;
                }
            }
        }
    }
}
