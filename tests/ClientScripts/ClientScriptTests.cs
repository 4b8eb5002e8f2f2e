/*
 * Runs the operator client's client scripts end to end against a file-backed repository. The
 * constructor stores a scriptlet script and a workstation whose startup script is that scriptlet,
 * and it routes repository access to the broker. It then stacks three wiring contexts, so the
 * shipped definitions resolve their log-on dependencies to ScriptLogOn's members. The scriptlet
 * writes a marker file, which Output waits for. Dispose restores the repository access and deletes
 * both temp files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.DeviceControl;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.ClientScripts;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.LogbookWriter;
using Ixdalin.Vms.Shared.UserService;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.ClientScripts
{
    /// <summary>
    /// What the log-on's wiring gives the client scripts: the main server (its object broker holds the configuration), the
    /// logbook writer, the permissions and the workstation's profile.
    /// </summary>
    public static class ScriptLogOn
    {
        /// <summary>
        /// Each test's constructor sets this anew. The GetClient and MainServerId answers read it
        /// at call time, so they follow the current broker.
        /// </summary>
        internal static ObjectBroker Broker;
        internal static WorkstationDataObject Workstation;
        /// <summary>
        /// Shared by all tests and never cleared, so assertions on it use Contains. Each add locks
        /// the list.
        /// </summary>
        internal static readonly List<string> Logbook = new List<string>();

        public static ICentralServerManager CentralServerManager
        {
            get
            {
                // Each key is a member name, with properties in get_ form. Its function gives that
                // member's result from the call's arguments.
                var server = Answering.Of<ICentralServerProxy>(new Dictionary<string, Func<object[], object>> { ["GetClient"] = a => Broker });
                return Answering.Of<ICentralServerManager>(new Dictionary<string, Func<object[], object>>
                {
                    ["get_MainServer"] = a => server, ["get_MainServerId"] = a => Broker.ServerId, ["GetServerName"] = a => "Main",
                    ["GetMultisiteClient"] = a => new OpClientIntrusionPanel.StateReports(),
                });
            }
        }

        /// <summary>
        /// The third argument of ExecuteScript is recorded; the execute test expects "Doors.Open"
        /// there.
        /// </summary>
        public static ILogbookWriter LogbookWriter => Answering.Of<ILogbookWriter>(new Dictionary<string, Func<object[], object>>
        {
            ["ExecuteScript"] = a => { lock (Logbook) Logbook.Add((string)a[2]); return null; },
        });

        public static IUserPermissions UserPermissions => Answering.Of<IUserPermissions>(new Dictionary<string, Func<object[], object>>());

        /// <summary>
        /// The local workstation is the test's, so its StartupScript is the scriptlet the startup
        /// test expects to run.
        /// </summary>
        public static IWorkstationProfileProvider WorkstationProfileProvider => Answering.Of<IWorkstationProfileProvider>(new Dictionary<string, Func<object[], object>>
        {
            ["get_LocalWorkstation"] = a => Workstation,
        });
    }

    /// <summary>
    /// The client scripts (059) as 243's ComponentWiring (ClientScripts.xml) makes them after the log-on (its
    /// Authentication phase, with the log-on's objects in place of its server manager).
    /// </summary>
    public class ClientScriptTests : IDisposable
    {
        /// <summary>
        /// {0} is replaced with the output path. Open writes "opened True" only when its
        /// constructor got a non-null api, so the file also proves the script was built with its
        /// api.
        /// </summary>
        private const string Code = @"using System.IO;
using Ixdalin.Vms.Shared.SDK.SharedSDK;
public class Doors
{
    private readonly LocalClientApi api;
    public Doors(LocalClientApi api) { this.api = api; }
    public void Open() { File.WriteAllText(@""{0}"", ""opened "" + (api != null)); }
}";

        private readonly string file = Path.Combine(Path.GetTempPath(), "clientscripts-" + Guid.NewGuid() + ".gartevo");
        private readonly string output = Path.Combine(Path.GetTempPath(), "clientscript-" + Guid.NewGuid() + ".txt");
        private readonly IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
        private readonly StorageManager storage = new StorageManager(new FileStorage());
        /// <summary>
        /// The logbook entry "Doors.Open" matches ScriptletClass and DisplayName joined by a dot.
        /// </summary>
        private readonly ScriptletObject open = new ScriptletObject { ScriptletClass = "Doors", DisplayName = "Open" };

        public ClientScriptTests()
        {
            // Registration comes before any data object is created or stored.
            RegisterCorePackages.Register();
            storage.Open(file);
            ScriptLogOn.Broker = new ObjectBroker(storage);
            // The transaction stays open for the whole test; the wiring reads the objects through
            // this broker.
            ScriptLogOn.Broker.Transaction.Begin();
            var script = new ScriptObject { ScriptName = "Client script", ScriptType = ScriptType.Scriptlet, ScriptCode = Code.Replace("{0}", output) };
            script.ReferencedAssemblies.Add("System.dll");
            // The script compiles against these assemblies; the SDK assembly supplies
            // LocalClientApi.
            script.ReferencedAssemblies.Add("Ixdalin.Vms.Shared.SDK.SharedSDK.dll");
            script.Scriptlets.Add(open);
            ScriptLogOn.Broker.Add(script);
            ScriptLogOn.Workstation = new WorkstationDataObject("Desk") { StartupScript = open };
            ScriptLogOn.Broker.Add(ScriptLogOn.Workstation);
            // From here on, repository lookups reach this broker until Dispose puts originalAccess
            // back.
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(ScriptLogOn.Broker).GetTransparentProxy());

            // Each log-on dependency is named by id and pointed at a ScriptLogOn factory member,
            // along with the test GUI application.
            string bootstrap = Path.Combine(Path.GetTempPath(), "bootstrap-" + Guid.NewGuid() + ".xml");
            string logOn = typeof(ScriptLogOn).FullName + ", Ixdalin.Tests";
            File.WriteAllText(bootstrap, $"<objects><object id='GuiApplication' type='{typeof(TestGuiApplication).FullName}, Ixdalin.Tests'/>"
                + $"<object id='CentralServerManager' type='{logOn}' factory-method='CentralServerManager'/>"
                + $"<object id='LogbookWriter' type='{logOn}' factory-method='LogbookWriter'/>"
                + $"<object id='UserPermissions' type='{logOn}' factory-method='UserPermissions'/>"
                + $"<object id='WorkstationProfileProvider' type='{logOn}' factory-method='WorkstationProfileProvider'/></objects>");
            // The shipped configuration is found relative to the test's base directory.
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            // The bootstrap context is pushed after Authentication and before ComponentWiring, so
            // its ids are in place when the client script objects are made.
            provider.PushContext(section.ObjectDefinitions("Authentication", Condition.Allways));
            provider.PushContext(new[] { bootstrap });
            provider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            // Deleting it right after the push relies on the context having read it already.
            File.Delete(bootstrap);
        }

        public void Dispose()
        {
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
            ScriptLogOn.Broker.Dispose();
            storage.Dispose();
            File.Delete(file);
            File.Delete(output);
        }

        /// <summary>
        /// Polls up to 100 times at 100 ms, about ten seconds, for the marker file. It then waits
        /// another 100 ms so a file that was just created is read after its write. Returns null if
        /// the file never appears.
        /// </summary>
        private string Output()
        {
            for (int i = 0; i < 100 && !File.Exists(output); i++)
            {
                Thread.Sleep(100);
            }

            Thread.Sleep(100);
            return File.Exists(output) ? File.ReadAllText(output) : null;
        }

        /// <summary>The operator's "Execute" action runs the scriptlet's method in the main server's script engine and logs it.</summary>
        [Fact]
        public void TheExecuteActionRunsTheScriptletAndWritesItToTheLogbook()
        {
            bool acted = ServiceProvider.GetObject<IAction>("ExecuteScriptAction").PerformAction(open);

            // PerformAction returns false even though the scriptlet ran.
            Assert.False(acted);
            Assert.Equal("opened True", Output());
            Assert.Contains("Doors.Open", ScriptLogOn.Logbook);
        }

        /// <summary>The workstation's startup scriptlet runs once the application has started.</summary>
        [Fact]
        public void TheWorkstationsStartupScriptletRunsWhenTheApplicationHasStarted()
        {
            // Getting this object creates it. It must exist before Start for the startup scriptlet
            // to run.
            ServiceProvider.GetObject<object>("ExecuteScriptOnAppStarted");

            ServiceProvider.GetObject<TestGuiApplication>("GuiApplication").Start();

            Assert.Equal("opened True", Output());
        }

        /// <summary>An id that names no scriptlet runs nothing.</summary>
        [Fact]
        public void AnIdThatIsNoScriptletIsRefused()
        {
            var manager = ServiceProvider.GetObject<IClientScriptManager>("ClientScriptManager");

            // The workstation's id names a real object that is not a scriptlet, so it returns
            // false; the scriptlet's own id returns true.
            Assert.False(manager.ExecuteScriptlet(new InstanceId(ScriptLogOn.Workstation.Id, ScriptLogOn.Broker.ServerId)));
            Assert.True(manager.ExecuteScriptlet(new InstanceId(open.Id, ScriptLogOn.Broker.ServerId)));
            Assert.Equal("opened True", Output());
        }
    }
}
