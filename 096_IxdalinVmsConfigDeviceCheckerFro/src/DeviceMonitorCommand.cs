/*
 * Opens the device checker as a modal dialog when the host runs this command. The constructor only
 * stores its four dependencies. Each Execute builds a fresh view model from the device states
 * client and the server's time zone. It attaches that view model to a new dialog, which also gets
 * the filter factory, the recent filter list and the server client, and blocks until the dialog
 * closes.
 */
using System.Collections.Generic;
using Ixdalin.Vms.Config.Core.ServerInformation;
using Ixdalin.Vms.Config.DeviceCheckerFrontend.ServerData;
using Ixdalin.Vms.Config.DeviceCheckerFrontend.View;
using Ixdalin.Vms.Config.DeviceCheckerFrontend.ViewModel.Imp;
using Ixdalin.Vms.Filter;
using IFilterFactory = Ixdalin.Vms.Filter.IFilterFactory;
using ICommand = Ixdalin.HostApplication.Api.ICommand;

namespace Ixdalin.Vms.Config.DeviceCheckerFrontend
{
    class DeviceMonitorCommand : ICommand
    {
        private readonly IDeviceStatesClient _deviceStatesClient;
        private readonly IFilterFactory _filterFactory;
        private readonly IList<string> _filterTextBoxRecentList;
        private readonly IServerInformationClient _serverInformationClient;

        public DeviceMonitorCommand(
            IDeviceStatesClient deviceStatesClient,
            IFilterFactory filterFactory,
            IList<string> filterTextBoxRecentList,
            IServerInformationClient serverInformationClient)
        {
            _deviceStatesClient = deviceStatesClient;
            _filterFactory = filterFactory;
            _filterTextBoxRecentList = filterTextBoxRecentList;
            _serverInformationClient = serverInformationClient;
        }

        #region ICommand Members

        public void Execute()
        {
            // The time zone is read on each execution, not once in the constructor.
            var viewModel = new DeviceCheckerViewModel(_deviceStatesClient, _serverInformationClient.TimeZoneInfo);
            // The initializer sets the view model before ShowDialog, so the dialog already has it
            // when it opens.
            var dialog = new DeviceCheckerDialog(_filterFactory, _filterTextBoxRecentList, _serverInformationClient) { ViewModel = viewModel };
            dialog.ShowDialog();
        }

        public string Name
        {
            // Returns the same fixed string on every call.
            get { return "DeviceMonitor"; }
        }

        #endregion
    }
}
