/*
 * Shows the remote access settings dialog and, on OK, persists the model and commits the
 * repository transaction. It then recomputes port mappings and warns with the number of devices
 * left unmapped. Dependencies are fetched by name from ServiceProvider in the constructor. The
 * model's OnShowPortMappings callback opens the port mapping overview dialog centred over the
 * calling control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Config.Core.ServerInformation;
using Ixdalin.Vms.Config.NetworkSettings;
using Ixdalin.Vms.Config.PortMappingOverview;
using Ixdalin.Vms.Config.Resources;
using Ixdalin.Vms.Frontend.Shared.PortAllocation;
using Ixdalin.Vms.Filter;
using ObjectRepository;

namespace Ixdalin.Vms.Config.Command
{
    public class RemoteAccessSettingsCommand : ICommand
    {
        readonly ObjectBroker broker;
        readonly IPortMappingManager portMappingManager;
        readonly IServerInformationClient serverInformationClient;
        readonly IFilterFactory filterFactory;
        readonly IList<string> filterTextBoxRecentList;

        /// <summary>
        /// Each dependency is looked up once by its registered name, and the command reuses it for
        /// every execution.
        /// </summary>
        public RemoteAccessSettingsCommand()
        {
            broker = ServiceProvider.GetObject<ObjectBroker>("LatestBroker");
            portMappingManager = ServiceProvider.GetObject<IPortMappingManager>("PortMappingManager");
            serverInformationClient = ServiceProvider.GetObject<IServerInformationClient>("ServerInformationClient");
            filterFactory = ServiceProvider.GetObject<IFilterFactory>("FilterFactory");
            filterTextBoxRecentList = ServiceProvider.GetObject<IList<string>>("FilterTextBoxRecentList");
        }

        public void Execute()
        {
            RemoteAccessSettingsModel model = new RemoteAccessSettingsModel(broker);
            model.OnShowPortMappings = ShowPortMappings;
            model.DeviceCount = portMappingManager.DeviceCount;
            // Server data retrieval starts before the dialog opens. DeviceCount is set first.
            model.BeginRetrieveServerData(serverInformationClient);

            // The dialog is created before the transaction begins, so on disposal the transaction
            // is disposed first and the dialog after it.
            using (RemoteAccessSettingsDialog dlg = new RemoteAccessSettingsDialog(model))
            using (broker.Transaction.Begin())
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // Persist runs before Commit so the model's changes are part of the committed
                    // transaction.
                    model.Persist();
                    broker.Transaction.Commit();
                    // Mappings are recomputed only after the commit. If three devices stay
                    // unmapped, for example, UnmappedAddresses is formatted with 3 and shown as a
                    // warning.
                    portMappingManager.UpdatePortMappings();
                    if (portMappingManager.UnmappedDevices.Count > 0)
                    {
                        MessageBox.Show(
                            string.Format(global::Ixdalin.Vms.Config.Resources.Resources.UnmappedAddresses, 
                                          portMappingManager.UnmappedDevices.Count),
                            null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        void ShowPortMappings(IRemoteAccessSettingsModel model, Control parent)
        {
            // Mappings are refreshed before the overview view model is built, so it starts from
            // current data.
            portMappingManager.UpdatePortMappings();
            PortMappingOverviewViewModel viewModel = new PortMappingOverviewViewModel(broker, 
                                                                                      model.LocalServerAddress, 
                                                                                      portMappingManager, 
                                                                                      model.ServerHostName);

            PortMappingOverviewDialog dlg = new PortMappingOverviewDialog(viewModel, filterFactory, filterTextBoxRecentList);
            dlg.StartPosition = FormStartPosition.Manual;
            // The dialog is centred on the parent. For example, a parent with Top 100 and Height
            // 600 and a dialog with Height 200 gives Top 100 + 300 - 100 = 300.
            dlg.Top = parent.Top + parent.Height / 2 - dlg.Height / 2;
            dlg.Left = parent.Left + parent.Width / 2 - dlg.Width / 2;

            if (dlg.ShowDialog(parent) == DialogResult.OK)
            {
                // Changes in the overview are persisted only when that dialog returns OK.
                viewModel.Persist();
            }
        }

        public string Name => "RemoteAccessSettings";
    }
}
