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
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.ConfigWizard
{
    /// <summary>P1's side: the user authentication and the file transfer service as P1 wires them (217's wiring, 213's endpoints).</summary>
    public class FileTransferServer : MarshalByRefObject
    {
        private StorageManager storage;
        private ObjectBroker broker;
        private IStartCoordinator coordinator;

        public void Start(string file)
        {
            storage = new StorageManager(new FileStorage());
            storage.Open(file);
            broker = new ObjectBroker(storage);
            UserMaker.AddAnna(broker);
            broker.Transaction.Begin();
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new RepositoryAccess(broker).GetTransparentProxy());
            var wiring = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "CentralServer.xml"));
            wiring.Root.Elements().First(e => (string)e.Attribute("id") == "StartCoordinator").Element("constructor-arg")
                .SetAttributeValue("value", "UserAuthenticationService;FileTransferServiceHost");
            wiring.Save(file + ".xml");
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { file + ".xml" });
            coordinator = ServiceProvider.GetObject<IStartCoordinator>();
            coordinator.PerformInit();
            coordinator.PerformStartup();
        }

        public void Stop()
        {
            coordinator.PerformShutdown();
            broker.Dispose();
            storage.Dispose();
        }
    }

    public partial class WizardDomain
    {
        /// <summary>
        /// The finish page's backup copy: 133's wiring makes the SyncElementsFileTask on the logged-on server's proxy
        /// info; it fetches the file named like <paramref name="backupFile"/> from P1 into it. Returns its success.
        /// </summary>
        public bool SaveBackupCopy(string backupFile)
        {
            var wiring = GartevoConfigurationManager.GetSection<WiringConfigSection>("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(wiring.ObjectDefinitions("Bootstrap", Condition.Allways));
            provider.PushContext(wiring.ObjectDefinitions("Authentication", Condition.Allways));
            var proxyInfo = ServiceProvider.GetObject<ConfigWizardCentralServerProxyInfo>("CentralServerProxyInfo");
            proxyInfo.ServerName = "127.0.0.1";
            proxyInfo.Credentials = new PasswordUserCredentials("anna", UserMaker.Password);
            var task = ServiceProvider.GetObject<SyncElementsFileTask>("SyncElementsFileTask");
            bool succeeded = false;
            task.Done += (s, e) => succeeded = e.TaskResult.Succeeded;
            task.ClientSideFilePath = backupFile;
            task.Run();
            return succeeded;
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
        /// The backup copy lands where the finish page's dialog put it and equals P1's configuration file; any other
        /// name (here one with a directory part) is refused by P1 and the task ends unsuccessful, writing nothing.
        /// </summary>
        [Fact]
        public void TheBackupCopyIsP1sConfigurationFileAndANameWithADirectoryIsRefused()
        {
            string serverFolder = Directory.CreateDirectory(Path.Combine(dir, "p1")).FullName;
            string database = Path.Combine(serverFolder, "elements.gartevo");
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string config = Path.Combine(dir, "p1.config");
            File.WriteAllText(config, File.ReadAllText(Path.Combine(baseDirectory, "WcfServices", "ShimWrapper.Managed.exe.config"))
                .Replace("<add key=\"Database\" value=\"elements.gartevo\" />", "<add key=\"Database\" value=\"" + database + "\" />"));
            AppDomain p1 = AppDomain.CreateDomain("P1-FileTransfer", null, new AppDomainSetup { ApplicationBase = baseDirectory, ConfigurationFile = config });
            var server = (FileTransferServer)p1.CreateInstanceAndUnwrap(typeof(FileTransferServer).Assembly.FullName, typeof(FileTransferServer).FullName);
            server.Start(database);
            string copy = Path.Combine(dir, "client", "elements.gartevo");
            string refused = Path.Combine(dir, "client", "..\\elements.gartevo");
            bool copied, refusedSucceeded;
            try
            {
                copied = WizardDomain.Create(c => c).SaveBackupCopy(copy);
                refusedSucceeded = WizardDomain.Create(c => c).SaveBackupCopy(refused);
            }
            finally
            {
                server.Stop();
                AppDomain.Unload(p1);
            }

            Assert.True(copied);
            Assert.Equal(File.ReadAllBytes(database), File.ReadAllBytes(copy));
            Assert.False(refusedSucceeded);
            Assert.False(File.Exists(refused));
        }
    }
}
