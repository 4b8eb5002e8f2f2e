/*
 * Checks that the wizard's device passwords page, once updated, lists only the configured encoder
 * whose stored password its device refuses. ShowTheConfigurationsDevicesOnTheDevicePasswordsPage
 * puts two encoders in a file repository and registers matching devices in StandInRcpDevices, one
 * of them holding a different password. It wires the wizard as the default password task does,
 * then calls Update on the page and pumps the WPF dispatcher until the fill task is done and the
 * page shows devices. It returns the model's configuration devices followed by the page's entries,
 * so one assertion covers both.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Ixdalin.Vms.ConfigWizard.Pages.DevicePasswords;
using Ixdalin.Vms.Core;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;
using ObjectRepository.Vms;
using Vcs.RcpPlus;
using Xunit;

namespace Ixdalin.Tests.ConfigWizard
{
    public partial class WizardDomain
    {
        /// <summary>
        /// On a repository file holding two encoders (RCP+ stand-in devices), with the wizard's ComponentWiring pushed
        /// and its pages managed: the device passwords page is updated (as when it is shown), which runs the wiring's
        /// task that fills the model with the configuration's devices. Returns the model's configuration devices and
        /// the devices the page then shows ("address/state").
        /// </summary>
        public string[] ShowTheConfigurationsDevicesOnTheDevicePasswordsPage(string file)
        {
            RegisterCorePackages.Register();
            TypeManager.RegisterPackages(typeof(AllegiantPackage).Assembly);
            // Besides the core and Allegiant packages, the Vcs and Dvr packages are registered so
            // the encoder objects added below have known types.
            TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
            TypeManager.RegisterPackages(typeof(global::ObjectRepository.Packages.Dvr.DvrPackage).Assembly);
            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                var broker = new ObjectBroker(storage);
                broker.Transaction.Begin();
                // Both packages are installed inside the open transaction, before the encoders are
                // added.
                new UserManagementPackage().Install(broker);
                new SystemSettingsPackage().Install(broker);
                // This stored password differs from the one its device will hold, so the device
                // should refuse it.
                broker.Add(new VcsEncoderDeviceDataObject { DisplayName = "Gate", NetworkAddress = "127.0.0.13", UserName = "service", Password = "old", ProgId = "GCA.VIP.DeviceProxy" });
                // This stored password matches the device's, so this encoder should authenticate
                // and stay off the page.
                broker.Add(new VcsEncoderDeviceDataObject { DisplayName = "Yard", NetworkAddress = "127.0.0.14", UserName = "service", Password = "pw", ProgId = "GCA.VIP.DeviceProxy" });
                ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
                try
                {
                    // Add returns the device, so its password is set in the same statement.
                    StandInRcpDevices.Add("127.0.0.13").Password = "secret";
                    StandInRcpDevices.Add("127.0.0.14").Password = "pw";
                    foreach (var address in new[] { "127.0.0.13", "127.0.0.14" })
                    {
                        StandInRcpDevices.Find(address).SetValue(RcpOpCodes.OPC_BLOCK_DEVICE_INFO, 0, new byte[] { 1 });
                    }

                    // Constructing the WPF Application sets Application.Current for the page code.
                    // Only one may be constructed per application domain, because a second
                    // construction throws.
                    new Application();
                    var wiring = GartevoConfigurationManager.GetSection<WiringConfigSection>("WiringDef");
                    var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
                    provider.PushContext(wiring.ObjectDefinitions("Bootstrap", Condition.Allways));
                    provider.PushContext(wiring.ObjectDefinitions("Authentication", Condition.Allways));
                    ServiceProvider.GetObject<ConfigWizardCentralServerProxyInfo>("CentralServerProxyInfo").Credentials = new PasswordUserCredentials("Admin", string.Empty);
                    new ManageWizardPagesTask().Run();

                    var model = ServiceProvider.GetObject<MainModel>("MainModel");
                    var filled = new ManualResetEvent(false);
                    // Subscribing before Update means the Done event cannot be missed if the fill
                    // finishes quickly.
                    ServiceProvider.GetObject<ExecutableTask>("FillModelWithConfigurationDevicesTask").Done += (s, e) => filled.Set();
                    ServiceProvider.GetObject<DevicePasswordsViewModel>("DevicePasswordsViewModel").Update(model);
                    var page = ServiceProvider.GetObject<DevicePasswordsViewModel>("DevicePasswordsViewModel");
                    DateTime end = DateTime.Now.AddSeconds(15);
                    // Each pass waits up to 50 ms on the fill. If the fill is not done or the page
                    // is still empty, it pushes a dispatcher frame that ends when the Background
                    // callback runs, after the queued work of higher priority. After 15 seconds
                    // the loop stops whatever the state.
                    while (!(filled.WaitOne(50) && page.DevicesToDisplay.Any()) && DateTime.Now < end)
                    {
                        var frame = new DispatcherFrame();
                        Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                        Dispatcher.PushFrame(frame);
                    }

                    // Model entries read "display name, then password", sorted, and still hold the
                    // stored passwords. The page's entries follow as address/Authenticated.
                    return model.ConfigurationDevices.Values.Select(d => d.Device.DeviceDescriptor.DisplayName + " " + d.Device.Password).OrderBy(d => d)
                        .Concat(page.DevicesToDisplay.Select(d => d.IpAddress + "/" + d.Authenticated)).ToArray();
                }
                finally
                {
                    StandInRcpDevices.Clear();
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                }
            }
        }
    }

    public class DevicePasswordsFillTests
    {
        /// <summary>
        /// The device passwords page, managed from the wizard's ComponentWiring, fills the model with the configuration's
        /// encoders (162's device management) and shows the one whose stored password the device refuses.
        /// </summary>
        [Fact]
        public void ThePageShowsTheConfigurationsDevicesThatRefuseTheirStoredPassword()
        {
            // A fresh file for each run keeps encoders from earlier runs out of the repository.
            string file = Path.Combine(Path.GetTempPath(), "cw134_" + Guid.NewGuid().ToString("N") + ".gartevo");
            var domain = WizardDomain.Create(config => config);

            string[] shown = domain.ShowTheConfigurationsDevicesOnTheDevicePasswordsPage(file);

            // Only the encoder whose device holds another password is expected on the page, marked
            // AuthenticationRequired.
            Assert.Equal(new[] { "Gate old", "Yard pw", "127.0.0.13/AuthenticationRequired" }, shown);
        }
    }
}
