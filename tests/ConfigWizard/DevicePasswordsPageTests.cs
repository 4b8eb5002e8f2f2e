using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.Config.DeviceStatePinger;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Ixdalin.Vms.ConfigWizard.Pages.DevicePasswords;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.UserManagement;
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
        /// On a repository file, with the wizard's ComponentWiring pushed: two RCP+ stand-in devices in the wizard's
        /// model, one with a service password (the model holds an old one), one with none yet. The device passwords
        /// page of the wiring, with the wiring's state pinger (as its manager sets it), is updated (as when the
        /// model was filled). Returns the devices it shows ("address/state"), whether the initial password can be
        /// set with an empty, a forbidden and an allowed password, and the first device's state once its password
        /// is entered; the initial password set through the wiring's password enforcement (the device's password
        /// afterwards, the page's error message).
        /// </summary>
        public string[] EnterPasswordsOnTheDevicePasswordsPage(string file)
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
                    new ManageWizardPagesTask().Run();

                    foreach (var standIn in new[] { StandInRcpDevices.Add("127.0.0.11"), StandInRcpDevices.Add("127.0.0.12") })
                    {
                        standIn.SetValue(RcpOpCodes.OPC_BLOCK_DEVICE_INFO, 0, new byte[] { 1 });
                    }

                    StandInRcpDevices.Find("127.0.0.11").Password = "secret";
                    var model = ServiceProvider.GetObject<MainModel>("MainModel");
                    foreach (var address in new[] { "127.0.0.11", "127.0.0.12" })
                    {
                        var data = new Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData.DeviceData(1, "Encoder", string.Empty, address, "GCA.VIP.DeviceProxy", address, string.Empty, StreamProcessingType.Encoding, "rcpp://" + address, false, false);
                        model.Devices.Add(new DeviceModel(new Device(data) { UserName = "service", Password = "old" }));
                    }

                    var page = ServiceProvider.GetObject<DevicePasswordsViewModel>("DevicePasswordsViewModel");
                    page.DeviceStatePinger = ServiceProvider.GetObject<ICallbackDeviceStatePinger>("CallbackDeviceStatePinger");
                    page.DisablePasswordEnforcement = ServiceProvider.GetObject<IDisablePasswordEnforcement>("DisablePasswordEnforcement");
                    var filled = new ManualResetEvent(false);
                    ServiceProvider.GetObject<ExecutableTask>("FillModelWithConfigurationDevicesTask").Done += (s, e) => filled.Set();
                    page.Update(model);
                    DateTime end = DateTime.Now.AddSeconds(15);
                    while (!(filled.WaitOne(50) && page.DevicesToDisplay.Count == 2) && DateTime.Now < end)
                    {
                        var frame = new DispatcherFrame();
                        Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                        Dispatcher.PushFrame(frame);
                    }

                    var shown = page.DevicesToDisplay.Select(d => d.IpAddress + "/" + d.Authenticated).ToList();
                    var initial = page.DevicesToDisplay.Single(d => d.Authenticated == AuthenticationState.InitPasswordMode);
                    var ready = new[] { string.Empty, "a/b", "abc" }.Select(p => { initial.Password = p; return page.IsReadyToSetInitPassword.ToString(); }).ToList();
                    page.SetInitialPasswordsCommand.Execute(null);
                    var setInitial = initial.Authenticated + "/" + StandInRcpDevices.Find("127.0.0.12").Password + "/" + page.GenericErrorMessage;
                    var first = page.DevicesToDisplay.Single(d => d.IpAddress == "127.0.0.11");
                    first.Password = "secret";
                    SpinWait.SpinUntil(() => first.Authenticated == AuthenticationState.Authenticated, 10000);
                    return shown.Concat(new[] { string.Join("/", ready), setInitial, first.Authenticated + "/" + model.Devices[0].Device.Password }).ToArray();
                }
                finally
                {
                    StandInRcpDevices.Clear();
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                }
            }
        }
    }

    public class DevicePasswordsPageTests
    {
        /// <summary>
        /// The device passwords page of the wizard's ComponentWiring connects the model's devices through the wiring's
        /// RCP+ state pinger: a device refusing the password the model holds asks for one, a device with no password
        /// yet waits for its initial one, which may be neither empty nor hold a forbidden character (142's rule) and
        /// which the page then sets on the device (RCP+);
        /// entering the device's password authenticates it and keeps the password in the model.
        /// </summary>
        [Fact]
        public void ThePageAsksForThePasswordsTheDevicesNeed()
        {
            string file = Path.Combine(Path.GetTempPath(), "cw137_" + Guid.NewGuid().ToString("N") + ".gartevo");
            var domain = WizardDomain.Create(config => config);

            string[] shown = domain.EnterPasswordsOnTheDevicePasswordsPage(file);

            Assert.Equal(new[] { "127.0.0.11/AuthenticationRequired", "127.0.0.12/InitPasswordMode", "False/False/True", "Authenticated/abc/", "Authenticated/secret" }, shown);
        }
    }
}
