using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Ixdalin.Vms.ConfigWizard.LicenseWizard.LicenseWizardApp;
using Ixdalin.Vms.ConfigWizard.Pages.LicenseSummary;
using Ixdalin.Vms.Core;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.ConfigWizard
{
    public partial class WizardDomain
    {
        /// <summary>
        /// On a repository file, with the wizard's application made (as the entry point makes it): runs the page
        /// managing task on the wizard's ComponentWiring, shows the licence summary page and activates a licence in
        /// the licence wizard. Returns the task's success, whether the page offers the classical licence wizard, the
        /// licence validity the page and the main view model then show, and the features the check listed and those
        /// it checks for a mismatch ("type/value").
        /// </summary>
        public string[] ActivateOnTheLicenseSummaryPage(string file)
        {
            RegisterCorePackages.Register();
            TypeManager.RegisterPackages(typeof(AllegiantPackage).Assembly);
            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                var broker = new ObjectBroker(storage);
                broker.Transaction.Begin();
                new UserManagementPackage().Install(broker);
                new global::ObjectRepository.Packages.SystemSettings.SystemSettingsPackage().Install(broker);
                ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
                try
                {
                    new Application();
                    var wiring = GartevoConfigurationManager.GetSection<WiringConfigSection>("WiringDef");
                    var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
                    provider.PushContext(wiring.ObjectDefinitions("Bootstrap", Condition.Allways));
                    provider.PushContext(wiring.ObjectDefinitions("Authentication", Condition.Allways));
                    ServiceProvider.GetObject<ConfigWizardCentralServerProxyInfo>("CentralServerProxyInfo").Credentials = new PasswordUserCredentials("Admin", string.Empty);
                    var main = ServiceProvider.GetObject<MainViewModel>("MainViewModel");
                    bool managed = false;
                    var task = new ManageWizardPagesTask();
                    task.Done += (s, e) => managed = e.TaskResult.Succeeded;
                    task.Run();

                    var page = ServiceProvider.GetObject<LicenseSummaryViewModel>("LicenseSummaryViewModel");
                    main.CurrentPage = new PageDescriptor { PageContent = page };
                    bool classical = SpinWait.SpinUntil(() => page.ShowClassicalLicenseWizard, 10000);
                    ServiceProvider.GetObject<LicenseWizardViewModel>("LicenseWizardViewModel").ActivateCommand.Execute(null);
                    var check = page.LicenseCheckViewModel;
                    SpinWait.SpinUntil(() => check.MismatchCheckFeatures.Count == 2, 10000);
                    return new[] { managed.ToString(), classical.ToString(), check.IsLicenseValid + "/" + main.IsLicenseValid }
                        .Concat(check.LicenseFeatures.Concat(check.MismatchCheckFeatures).Select(f => f.FeatureType + "/" + f.Value)).ToArray();
                }
                finally
                {
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                }
            }
        }
    }

    public class LicenseSummaryPageTests
    {
        /// <summary>
        /// Activating a licence in the licence wizard over the licence summary page, as the wizard's ComponentWiring
        /// makes and manages it, runs the licence check on the configuration: the licensed feature checker asks the
        /// licence controller, whose source refuses, so the page and the main view model show the licence invalid;
        /// the licence grants no feature, and the customer name and number are checked with no value.
        /// </summary>
        [Fact]
        public void LicenceActivationIsRefusedByTheLicenceSource()
        {
            string file = Path.Combine(Path.GetTempPath(), "cw139_" + Guid.NewGuid().ToString("N") + ".gartevo");
            var domain = WizardDomain.Create(config => config);

            string[] shown = domain.ActivateOnTheLicenseSummaryPage(file);

            Assert.Equal(new[] { "True", "True", "False/False", "CustomerName/", "CustomerIdentificationNumber/" }, shown);
        }
    }
}
