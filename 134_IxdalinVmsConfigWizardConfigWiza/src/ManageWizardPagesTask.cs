/*
 * Pushes the "ComponentWiring" object definitions from the "WiringDef" configuration section onto
 * the stacked application context, then resolves an objects provider and lets each returned page
 * manager run its page. The task reports true once every page manager has returned, and false if
 * any step throws; objects that are not page managers are skipped.
 */
namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    #region Usings

    using System;

    using Ixdalin.IoCServiceProvider;
    using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.EventArguments;
    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;

    using log4net;

    using Ixdalin.Utilities;

    #endregion

    /// <summary>
    ///     Starts the wizard page managers as <see cref="IObjectsProvider" />.
    /// </summary>
    public class ManageWizardPagesTask : ExecutableTask
    {
        #region Static Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(ManageWizardPagesTask));

        #endregion

        #region Methods

        /// <summary>
        ///     Internal implementation of ManageWizardPagesTask.
        /// </summary>
        protected override void RunImpl()
        {
            try
            {
                Logger.Debug("Wizard page managers start their work.");

                StackedApplicationContextProvider provider =
                    ServiceProviderSetting<StackedApplicationContextProvider>.AppContextProvider;

                var wiringDef = GartevoConfigurationManager.GetSection<WiringConfigSection>("WiringDef");

                // The context is pushed before the objects provider is resolved, so that lookup
                // runs with these definitions on the stack.
                provider.PushContext(wiringDef.ObjectDefinitions("ComponentWiring", Condition.Allways));

                IObjectsProvider objectsProvider = ServiceProvider.GetObject<IObjectsProvider>("CmdLineArgsDrivenManagersProvider");

                foreach (object o in objectsProvider.GetObjects())
                {
                    // The provider may return other kinds of objects; only IPageManager instances
                    // are acted on.
                    var pageManager = o as IPageManager;

                    if (pageManager != null)
                    {
                        pageManager.ManagePage();
                    }
                }

                RaiseDone(true);
            }
            catch (Exception x)
            {
                // An exception from any page manager stops the loop, so the managers after it are
                // not run.
                Logger.Error(x.Message, x.InnerException);

                RaiseDone(false);
            }
        }

        #endregion
    }
}
