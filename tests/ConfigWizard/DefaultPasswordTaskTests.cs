/*
 * Runs the configuration wizard's default password task against a device held in StandInRcpDevices
 * and reports what the task changed. SetTheDevicesDefaultPassword first routes repository access
 * through a BrokerAccess proxy over a file broker and pushes the wizard's wiring contexts. It then
 * seeds the main model with one device lacking a password and with an enforced default password,
 * runs the task and waits for Done. It returns four strings, so each test compares the whole
 * outcome in one assertion. The finally block restores the original repository access and clears
 * the device list, even when the task fails.
 */
using System;
using System.IO;
using System.Threading;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;
using Ixdalin.Vms.Core;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.SystemSettings;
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
        /// On a repository file, with the wizard's ComponentWiring pushed: an RCP+ stand-in encoder without password in
        /// the wizard's model, the given default password enforced in the wizard's settings; runs the wiring's
        /// SetDevicesDefaultPasswordTask. Returns its result ("succeeded/state/succeeded count"), the stand-in's and
        /// the model's password of the device, and the repository's default password and enforcement.
        /// </summary>
        public string[] SetTheDevicesDefaultPassword(string file, string defaultPassword)
        {
            // Registering the packages before the storage is opened makes the core and Allegiant
            // data object types known to the type manager.
            RegisterCorePackages.Register();
            TypeManager.RegisterPackages(typeof(AllegiantPackage).Assembly);
            // Captured before the override below, so that finally can put it back for later tests.
            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                var broker = new ObjectBroker(storage);
                broker.Transaction.Begin();
                // Installing the package puts a system settings object into the repository, which
                // the read at the end expects to find.
                new SystemSettingsPackage().Install(broker);
                // From here on, any code asking ObjectRepositoryAccess for a broker gets this one,
                // so the task writes into this file's transaction.
                ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
                try
                {
                    var wiring = GartevoConfigurationManager.GetSection<WiringConfigSection>("WiringDef");
                    var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
                    // Bootstrap goes in before Authentication. The wizard objects fetched below
                    // come from these contexts.
                    provider.PushContext(wiring.ObjectDefinitions("Bootstrap", Condition.Allways));
                    provider.PushContext(wiring.ObjectDefinitions("Authentication", Condition.Allways));
                    ServiceProvider.GetObject<ConfigWizardCentralServerProxyInfo>("CentralServerProxyInfo").Credentials = new PasswordUserCredentials("Admin", string.Empty);
                    new ManageWizardPagesTask().Run();

                    // Registers a device at the address the model's device uses, with a value set
                    // for the device info block, so the task has a device to reach.
                    StandInRcpDevices.Add("127.0.0.21").SetValue(RcpOpCodes.OPC_BLOCK_DEVICE_INFO, 0, new byte[] { 1 });
                    var model = ServiceProvider.GetObject<MainModel>("MainModel");
                    var data = new Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData.DeviceData(1, "Encoder", string.Empty, "127.0.0.21", "GCA.VIP.DeviceProxy", "127.0.0.21", string.Empty, StreamProcessingType.Encoding, "rcpp://127.0.0.21", false, false);
                    // The empty password is what makes this device one that the task must set.
                    model.Devices.Add(new DeviceModel(new Device(data) { UserName = "service", Password = string.Empty }));
                    model.SystemSettings.EnforceDefaultPassword = true;
                    model.SystemSettings.DevicesDefaultPassword = defaultPassword;

                    var task = ServiceProvider.GetObject<ExecutableTask>("SetDevicesDefaultPasswordTask");
                    var done = new ManualResetEvent(false);
                    string result = "none";
                    // Formats the result as succeeded, state and succeeded count joined by
                    // slashes, for example True/SuccessForAllDevices/1.
                    task.Done += (s, e) =>
                    {
                        var taskResult = (SetDevicesDefaultPasswordTaskResult)e.TaskResult;
                        result = taskResult.Succeeded + "/" + taskResult.TaskState + "/" + taskResult.SucceededCount;
                        done.Set();
                    };
                    task.Run();
                    // If Done does not arrive within 20 seconds, result stays "none" and the
                    // test's comparison shows it.
                    done.WaitOne(20000);
                    // Read back from the repository to show the default password and enforcement
                    // flag that the task persisted.
                    var settings = broker[typeof(SystemSettingsDataObject)].GetFirst<SystemSettingsDataObject>();
                    return new[] { result, StandInRcpDevices.Find("127.0.0.21").Password, model.Devices[0].Password, settings.DefaultPassword + "/" + settings.EnforceDefaultPassword };
                }
                finally
                {
                    StandInRcpDevices.Clear();
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                }
            }
        }
    }

    public class DefaultPasswordTaskTests
    {
        /// <summary>
        /// A fresh file for each call keeps each test's repository apart.
        /// </summary>
        private static string NewFile() => Path.Combine(Path.GetTempPath(), "cw134_" + Guid.NewGuid().ToString("N") + ".gartevo");

        /// <summary>
        /// The wiring's default password task writes the wizard's enforced default password into the configuration and
        /// sets it on the model's devices that have none (RCP+ stand-in), keeping it in the model.
        /// </summary>
        [Fact]
        public void TheDefaultPasswordIsSetOnTheDevicesWithoutPassword()
        {
            // The identity function leaves the wizard's configuration text unchanged.
            string[] shown = WizardDomain.Create(config => config).SetTheDevicesDefaultPassword(NewFile(), "Default-1");

            Assert.Equal(new[] { "True/SuccessForAllDevices/1", "Default-1", "Default-1", "Default-1/True" }, shown);
        }

        /// <summary>An empty default password sets nothing on the devices: the task ends as enforcement turned off.</summary>
        [Fact]
        public void AnEmptyDefaultPasswordSetsNothing()
        {
            string[] shown = WizardDomain.Create(config => config).SetTheDevicesDefaultPassword(NewFile(), string.Empty);

            // Even in this case the repository keeps enforcement on, with an empty default
            // password.
            Assert.Equal(new[] { "True/DefaultPasswordEnforcingTurnedOff/0", string.Empty, string.Empty, "/True" }, shown);
        }
    }
}
