/*
 * Opens the options dialog inside an object repository transaction and commits only when the user
 * confirms with OK. After the commit it restarts the inactivity monitor and runs the follow-up
 * command. The map configuration view model receives a callback that posts its actions to the
 * synchronization context captured when Execute runs.
 */
using System.Windows.Forms;
using System.Threading;
using Ixdalin.Utilities;
using Ixdalin.Vms.Config.InactivityLogoffConfig;
using Ixdalin.Vms.Config.Options;
using Ixdalin.Vms.Config.Resources;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.HostApplication.Api;
using ObjectRepository;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Config.Command
{
    public class OptionsCommand : ICommand
    {
        readonly ICommand actionAfterExecuteOk;
        readonly IMediator mediator;
        readonly IMapProviderFactory mapProviderFactory;
        readonly IGeoInformationAccess geoInformationAccess;
        /// <summary>
        /// The broker is taken from ObjectRepositoryAccess.Latest when the command is constructed,
        /// not when it executes.
        /// </summary>
        readonly ObjectBroker broker = ObjectRepositoryAccess.Latest;

        #region Constructors
        public OptionsCommand(ICommand actionAfterExecuteOk,
                              IMediator mediator,
                              IMapProviderFactory mapProviderFactory,
                              IGeoInformationAccess geoInformationAccess)
        {
            this.actionAfterExecuteOk = actionAfterExecuteOk;
            this.mediator = mediator;
            this.mapProviderFactory = mapProviderFactory;
            this.geoInformationAccess = geoInformationAccess;
        }
        #endregion

        #region ICommand Members
        public void Execute()
        {
            // The transaction begins before the dialog is created. Disposal runs in reverse order:
            // the dialog first, then the view model, then the transaction. If the dialog does not
            // return OK, Commit is skipped.
            using (broker.Transaction.Begin())
            using (MapConfigurationViewModel mapConfigurationViewModel = CreateMapConfigurationViewModel())
            using (var optionsDlg = new OptionsDlg(broker, mapConfigurationViewModel))
            {
                if (optionsDlg.ShowDialog() == DialogResult.OK)
                {
                    broker.Transaction.Commit();
                    // This runs only after the commit, so the monitor restarts against the
                    // committed settings.
                    InactivityEntryPoint.RestartInactivityMonitor();
                    actionAfterExecuteOk.Execute();
                }
            }
        }

        private MapConfigurationViewModel CreateMapConfigurationViewModel()
        {
            // The context is captured on the thread that calls Execute. Actions from the view
            // model are later posted to it rather than run on the calling thread.
            var uiThreadSync = SynchronizationContext.Current;

            return new MapConfigurationViewModel(mediator, mapProviderFactory,
                                                 geoInformationAccess, action =>
                                                     uiThreadSync.Post(_ => action(), null));
        }

        public string Name
        {
            get { return "Options"; }
        }
        #endregion
    }
}
