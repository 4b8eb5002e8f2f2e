using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.Authentication;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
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
    /// <summary>
    /// P1's side: its repository access on its configuration file ("Database"), the user authentication and the file
    /// transfer service (or the services named) as P1 wires them (217's wiring, 213's endpoints).
    /// </summary>
    public class FileTransferServer : MarshalByRefObject
    {
        private IStartCoordinator coordinator;

        public void Start(string file, string services = "UserAuthenticationService;FileTransferServiceHost")
        {
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                {
                    UserMaker.AddAnna(broker);
                }
            }

            var wiring = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "CentralServer.xml"));
            wiring.Root.Elements().First(e => (string)e.Attribute("id") == "StartCoordinator").Element("constructor-arg")
                .SetAttributeValue("value", services);
            wiring.Save(file + ".xml");
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { file + ".xml" });
            coordinator = ServiceProvider.GetObject<IStartCoordinator>();
            coordinator.PerformInit();
            coordinator.PerformStartup();
        }

        /// <summary>A change saved in P1's configuration while it runs: the full name of its user.</summary>
        public void SaveFullName(string fullName)
        {
            ObjectBroker latest = ObjectRepositoryAccess.Latest;
            latest[typeof(UserDataObject)].GetFirst<UserDataObject>().FullName = fullName;
            latest.Transaction.Commit();
            latest.Transaction.Begin();
        }

        public void Stop()
        {
            coordinator.PerformShutdown();
            ObjectRepositoryAccess.ObjectRepositoryAccessImpl.LocalDatabaseManager.StorageManager.Close();
        }
    }

    public partial class WizardDomain
    {
        /// <summary>
        /// The finish page's backup copy: 133's wiring makes the SyncElementsFileTask on the logged-on server's proxy
        /// info; it fetches the configuration of the given server into <paramref name="backupFile"/>. Returns its success.
        /// </summary>
        public bool SaveBackupCopy(string server, string backupFile)
        {
            var wiring = GartevoConfigurationManager.GetSection<WiringConfigSection>("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(wiring.ObjectDefinitions("Bootstrap", Condition.Allways));
            provider.PushContext(wiring.ObjectDefinitions("Authentication", Condition.Allways));
            provider.PushContext(wiring.ObjectDefinitions("ComponentWiring", Condition.Allways));
            var proxyInfo = ServiceProvider.GetObject<ConfigWizardCentralServerProxyInfo>("CentralServerProxyInfo");
            proxyInfo.ServerName = server;
            proxyInfo.Credentials = new PasswordUserCredentials("anna", UserMaker.Password);
            var task = ServiceProvider.GetObject<SyncElementsFileTask>("SyncElementsFileTask");
            bool succeeded = false;
            task.Done += (s, e) => succeeded = e.TaskResult.Succeeded;
            task.ClientSideFilePath = backupFile;
            task.Run();
            return succeeded;
        }

        /// <summary>The full names of the users a configuration file holds.</summary>
        public string[] FullNames(string file)
        {
            RegisterCorePackages.Register();
            TypeManager.RegisterPackages(typeof(AllegiantPackage).Assembly);
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                using (broker.Transaction.Begin())
                {
                    return broker[typeof(UserDataObject)].Cast<UserDataObject>().Select(u => u.FullName).ToArray();
                }
            }
        }
    }

    public class BackupCopyTests : IDisposable
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cw408_" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// P1 holds its configuration open for itself alone: the backup copy is the copy its repository makes on the
        /// request, so it lands under the finish page dialog's default name and holds a change P1 saved after its start.
        /// </summary>
        [Fact]
        public void TheBackupCopyHoldsWhatP1Saved()
        {
            string serverFolder = Directory.CreateDirectory(Path.Combine(dir, "p1")).FullName;
            string database = Path.Combine(serverFolder, "elements.gartevo");
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string config = Path.Combine(dir, "p1.config");
            File.WriteAllText(config, File.ReadAllText(Path.Combine(baseDirectory, "WcfServices", "ShimWrapper.Managed.exe.config"))
                .Replace("<add key=\"Database\" value=\"elements.gartevo\" />", "<add key=\"Database\" value=\"" + database + "\" />"));
            AppDomain p1 = AppDomain.CreateDomain("P1-FileTransfer", null, new AppDomainSetup { ApplicationBase = baseDirectory, ConfigurationFile = config });
            var server = (FileTransferServer)p1.CreateInstanceAndUnwrap(typeof(FileTransferServer).Assembly.FullName, typeof(FileTransferServer).FullName);
            string copy = Path.Combine(dir, "client", "ElementsBackUpCopy.gartevo");
            bool copied;
            server.Start(database);
            try
            {
                server.SaveFullName("Anna Backup");
                copied = WizardDomain.Create(c => c).SaveBackupCopy("127.0.0.1", copy);
            }
            finally
            {
                server.Stop();
                AppDomain.Unload(p1);
            }

            Assert.True(copied);
            Assert.Contains("Anna Backup", WizardDomain.Create(c => c).FullNames(copy));
        }

        /// <summary>Where no server answers, the backup copy ends unsuccessful and writes nothing.</summary>
        [Fact]
        public void WithoutAServerTheBackupCopyFailsAndWritesNothing()
        {
            string copy = Path.Combine(dir, "ElementsBackUpCopy.gartevo");

            Assert.False(WizardDomain.Create(c => c).SaveBackupCopy("127.0.0.2", copy));
            Assert.False(File.Exists(copy));
        }
    }
}
