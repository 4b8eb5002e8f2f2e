using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;
using DeviceData = Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData.DeviceData;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;
using Ixdalin.Vms.ConfigWizard.Pages.ConfigurationSummary;
using Ixdalin.Vms.ConfigWizard.Pages.FinishConfiguration;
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
        /// On a repository file, runs the page managing task on the wizard's ComponentWiring, puts a device into the
        /// wizard's model, has the summary list the model's devices and exports the tables from the finish page (the
        /// save dialog's stand-in takes the proposed name in the current folder, here <paramref name="folder"/>).
        /// Returns the task's success, the export's result and the lines of the exported file.
        /// </summary>
        public string[] ExportOnTheFinishPage(string file, string folder, bool portMapping)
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
                    bool managed = false;
                    var task = new ManageWizardPagesTask();
                    task.Done += (s, e) => managed = e.TaskResult.Succeeded;
                    task.Run();

                    var model = ServiceProvider.GetObject<MainModel>("MainModel");
                    model.Devices.Add(new DeviceModel(new Device(new DeviceData(1, "Encoder", string.Empty, "127.0.0.1", string.Empty, "Entrance", string.Empty, StreamProcessingType.Encoding, "http://127.0.0.1:8080", false, false))));
                    model.EnablePortMapping = portMapping;
                    var page = ServiceProvider.GetObject<FinishConfigurationViewModel>("FinishConfigurationViewModel");
                    page.ConfigSummaryViewModel.UpdateNewItems();
                    Environment.CurrentDirectory = folder;
                    page.ExportTablesCommand.Execute(null);
                    SpinWait.SpinUntil(() => page.ApplyChangesResult != null, 10000);
                    var result = (BaseTaskResult)page.ApplyChangesResult;
                    return new[] { managed.ToString(), result.Succeeded.ToString() }.Concat(File.ReadAllLines(Path.Combine(folder, "Export.txt"))).ToArray();
                }
                finally
                {
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                }
            }
        }
    }

    public class FinishConfigurationPageTests
    {
        /// <summary>
        /// The finish page, as the wizard's ComponentWiring makes and manages it, exports the summary of the wizard's
        /// devices into a text file (the devices table, and the port mapping table while port mapping is enabled).
        /// </summary>
        [Fact]
        public void TheFinishPageExportsTheSummaryOfTheDevices()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cw138_" + Guid.NewGuid().ToString("N"))).FullName;
            var domain = WizardDomain.Create(config => config);

            string[] shown = domain.ExportOnTheFinishPage(Path.Combine(folder, "elements.gartevo"), folder, true);

            Assert.Equal(new[] { "True", "True", "Devices", "Device type\tIP address", "Encoder\t127.0.0.1", string.Empty, "Port mapping", "IP address\tPrivate port\tPublic port", "127.0.0.1\t8080\t8080", string.Empty }, shown);
        }

        /// <summary>Without port mapping the export holds the devices table alone.</summary>
        [Fact]
        public void WithoutPortMappingTheExportHoldsTheDevicesOnly()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cw138_" + Guid.NewGuid().ToString("N"))).FullName;
            var domain = WizardDomain.Create(config => config);

            string[] shown = domain.ExportOnTheFinishPage(Path.Combine(folder, "elements.gartevo"), folder, false);

            Assert.Equal(new[] { "True", "True", "Devices", "Device type\tIP address", "Encoder\t127.0.0.1", string.Empty }, shown);
        }
    }
}
