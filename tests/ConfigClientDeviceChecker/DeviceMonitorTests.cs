/*
 * Runs the device monitor end to end across two application domains. DeviceCheckerServer, created
 * through P1Domain, writes two encoders into a file repository and starts the server information
 * service and, optionally, the activation service. DeviceMonitorRun runs in a separate domain that
 * uses the client's configuration file. It wires a few client objects, loads the device checker
 * assembly as a plug-in, executes the DeviceMonitor command and reads the dialog's grid and labels
 * from an Idle handler. Both classes derive from MarshalByRefObject, so the tests call them across
 * domains by reference. Each test starts the server, runs the client and stops the server in a
 * finally block, and Dispose deletes the repository file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Infragistics.Win.UltraWinGrid;
using Ixdalin.Configuration;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.WcfServices;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.ConfigActivationService;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.ServerInformation;
using Ixdalin.Vms.Config.DeviceCheckerFrontend.ViewModel;
using Ixdalin.Vms.Service.Server.Modules.TimeService;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.VcsServices;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;
using Vcs.RcpPlus;
using Xunit;

namespace Ixdalin.Tests.ConfigClientDeviceChecker
{
    /// <summary>P1's side: the server information and configuration activation services as P1 wires them, on a configuration of two encoders.</summary>
    public class DeviceCheckerServer : MarshalByRefObject
    {
        /// <summary>
        /// These fields are kept so that Stop can shut down exactly what Start opened.
        /// </summary>
        private StorageManager storage;
        private ObjectBroker broker;
        private ServerInformationServiceMgr information;
        private ConfigActivationServiceHost activation;

        public void Start(string file, bool withActivationService)
        {
            RegisterCorePackages.Register();
            TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
            // Only the first encoder's address is added to StandInRcpDevices, which is why the two
            // encoders are expected with different states, Unknown and Unreachable.
            StandInRcpDevices.Add("192.0.2.41");
            storage = new StorageManager(new FileStorage());
            storage.Open(file);
            broker = new ObjectBroker(storage);
            // Both encoders are added in a single transaction and committed before any service
            // starts.
            broker.Transaction.Begin();
            broker.Add(new VcsEncoderDeviceDataObject { DisplayName = "Entrance", NetworkAddress = "192.0.2.41" });
            broker.Add(new VcsEncoderDeviceDataObject { DisplayName = "Yard", NetworkAddress = "192.0.2.42" });
            broker.Transaction.Commit();
            information = new ServerInformationServiceMgr(broker, new ObjectRepositorySettingsProvider(broker), new Dictionary<string, string>());
            information.InitializeModule();
            information.StartModule(StartContext.Startup);
            // Without the activation service, the client's read of the states fails and the dialog
            // shows only its error label.
            if (withActivationService)
            {
                activation = new ConfigActivationServiceHost(broker, new VcsDeviceFactory());
                activation.StartModule(StartContext.Startup);
            }
        }

        public void Stop()
        {
            // The null-conditional calls are needed because activation is only set when Start was
            // asked for the service.
            activation?.StopModule(StartContext.Destruct);
            activation?.ShutdownModule();
            information.ShutdownModule();
            // The broker is disposed before the storage it was created on.
            broker.Dispose();
            storage.Dispose();
        }
    }

    /// <summary>
    /// P4's side: P4's wiring (Bootstrap.xml), the device monitor (096) in a plug-in list loaded by the host's loader
    /// and its command "DeviceMonitor" run through P4's command manager; the dialog's rows once the states came in, then
    /// its labels.
    /// </summary>
    public class DeviceMonitorRun : MarshalByRefObject
    {
        public string[] Run()
        {
            // The Idle handler fills this, and Run returns null if the handler never read the
            // dialog.
            string[] rows = null;
            Sta.Run(() =>
            {
                string dir = Path.Combine(Path.GetTempPath(), "dm096_" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                string bin = AppDomain.CurrentDomain.BaseDirectory;
                XDocument shipped = XDocument.Load(Path.Combine(bin, "..", "..", "..", "..", "340_ConfigClient", "Wiring", "ConfigClient", "Bootstrap.xml"));
                // Only these object ids are copied from the shipped wiring, enough for the host
                // application, command manager, broker, filters and server information client.
                var ids = new[] { "GuiApplication", "CommandMgr", "RrasConfigurationCommand", "LatestBroker", "FilterFactory", "FilterTextBoxRecentList", "ServerInformationClient" };
                string wiring = Path.Combine(dir, "wiring.xml");
                new XDocument(new XElement("objects", shipped.Root.Elements("object").Where(o => ids.Contains((string)o.Attribute("id"))))).Save(wiring);
                ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });
                ConfigurationMode.SetIpConnection("127.0.0.1");
                // P4's GUI thread, which already shows its main window, posts through Windows Forms' context.
                System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());

                string list = Path.Combine(dir, "ConfigClientPlugins.xml");
                // The plug-in list holds a single entry naming the location of the assembly that
                // defines IDeviceCheckerViewModel.
                File.WriteAllText(list, "<PlugIns><PlugIn Assembly=\"" + typeof(IDeviceCheckerViewModel).Assembly.Location + "\" /></PlugIns>");
                var loader = new XmlBatchLoader();
                loader.Load(list);

                // After this 20-second deadline, the handler reads the dialog even if no label has
                // text yet. A missing grid keeps it waiting regardless of the deadline.
                DateTime end = DateTime.Now.AddSeconds(20);
                EventHandler read = null;
                read = (s, e) =>
                {
                    // The last open form is taken as the dialog.
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault();
                    var grid = dialog == null ? null : ControlTree.Descendants(dialog).OfType<UltraGrid>().FirstOrDefault();
                    // The count label is written once the states came in (or the read failed).
                    var labels = grid == null ? new string[0] : ControlTree.Descendants(dialog).OfType<Label>().Select(l => l.Text).Where(t => t.Length > 0).ToArray();
                    if (grid == null || (labels.Length == 0 && DateTime.Now < end)) return;
                    // The handler unsubscribes before reading and closing, so the dialog is read
                    // only once.
                    Application.Idle -= read;
                    // Rows are sorted by display name, and each becomes the address, name and
                    // state joined by spaces, for example ending in "Entrance Unknown". The label
                    // texts, such as "2 devices", follow the rows.
                    rows = grid.Rows.Cast<UltraGridRow>().Select(r => (ISingleCheckedDeviceViewModel)r.ListObject)
                        .OrderBy(d => d.DisplayName).Select(d => d.NetworkAddress + " " + d.DisplayName + " " + d.State).Concat(labels).ToArray();
                    dialog.Close();
                };
                Application.Idle += read;
                // The 100 ms timer keeps messages arriving, so Idle is raised repeatedly while the
                // states are awaited.
                var timer = new Timer { Interval = 100, Enabled = true };
                // The Idle handler is subscribed before this call because the dialog opens within
                // it.
                GuiHost.CommandMgr.Execute("DeviceMonitor");
                timer.Dispose();
                loader.Unload();
                Directory.Delete(dir, true);
            });
            return rows;
        }
    }

    public class DeviceMonitorTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own repository file,
        /// which Dispose removes.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "dm096_" + Guid.NewGuid().ToString("N") + ".gartevo");

        public void Dispose()
        {
            File.Delete(file);
        }

        [Fact]
        public void Its_command_lists_the_configurations_devices_with_their_states_from_P1()
        {
            Assert.Equal(new[] { "192.0.2.41:0 Entrance Unknown", "192.0.2.42:0 Yard Unreachable", "2 devices" }, RunAgainstP1(true));
        }

        [Fact]
        public void Without_the_activation_service_the_dialog_says_the_states_could_not_be_read()
        {
            // With the activation service missing there are no grid rows, and the only label is
            // the error text.
            Assert.Equal(new[] { "The device states could not be read from the server." }, RunAgainstP1(false));
        }

        private string[] RunAgainstP1(bool withActivationService)
        {
            // The server is started before the client domain exists, so the dialog finds the
            // services already running.
            var server = P1Domain.Create<DeviceCheckerServer>();
            server.Start(file, withActivationService);
            try
            {
                string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                // The client domain uses the test output folder and the client configuration file
                // under ConfigClientDeviceChecker.
                var setup = new AppDomainSetup
                {
                    ApplicationBase = baseDirectory,
                    ConfigurationFile = Path.Combine(baseDirectory, "ConfigClientDeviceChecker", "ConfigClient.exe.config"),
                };
                AppDomain p4 = AppDomain.CreateDomain("P4-DeviceMonitor", null, setup);
                // The run object is created inside the client domain and returned as a proxy, so
                // Run executes there.
                var run = (DeviceMonitorRun)p4.CreateInstanceAndUnwrap(typeof(DeviceMonitorRun).Assembly.FullName, typeof(DeviceMonitorRun).FullName);
                string[] shown = run.Run();
                X11.Unload(p4);
                return shown;
            }
            finally
            {
                // The server is stopped even when the client run throws.
                server.Stop();
            }
        }
    }
}
