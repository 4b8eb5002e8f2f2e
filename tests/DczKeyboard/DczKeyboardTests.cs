/*
 * Checks that the keyboard's select-camera command, fetched from the client's wiring container,
 * shows the camera whose logical number was typed in the selected pane and leaves other panes
 * alone. The constructor builds a file-backed object repository in a fresh temp directory, opens a
 * transaction on it and routes the static repository access through a proxy over that broker. It
 * then stacks a bootstrap context and the Authentication and ComponentWiring definitions, and
 * registers a cameo space. Dispose undoes each of these global registrations and deletes the
 * directory, because xUnit runs the constructor and Dispose around every test.
 */
using System;
using System.IO;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.CameoSequences;
using Ixdalin.Tests.CameoSystem;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.StateProvider;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.DczKeyboard
{
    /// <summary>The DCZ keyboard's commands (060) as the operator client's ComponentWiring (243's DczKeyboard.xml) makes them.</summary>
    public class DczKeyboardTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" format gives each test instance its own directory, so runs never share
        /// repository files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "dcz-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read during field initialisation, before the constructor body overrides the static
        /// access, so Dispose can put the earlier implementation back.
        /// </summary>
        private readonly IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
        private readonly StorageManager storage = new StorageManager(new FileStorage());
        private readonly ObjectBroker broker;
        /// <summary>
        /// The test addresses this space's panes as space[0] and space[1].
        /// </summary>
        private readonly IndexedSpace space = new IndexedSpace(2, 1);

        public DczKeyboardTests()
        {
            Directory.CreateDirectory(dir);
            RegisterCorePackages.Register();
            storage.Open(Path.Combine(dir, "elements.gartevo"));
            broker = new ObjectBroker(storage);
            // The transaction stays open and is never committed; cameras added by the test live
            // only inside it.
            broker.Transaction.Begin();
            // The static access is process-wide, so everything fetched from the container reaches
            // this broker until Dispose restores the earlier access.
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
            string bootstrap = Path.Combine(dir, "bootstrap.xml");
            // The bootstrap context defines GuiApplication as TestGuiApplication from the test
            // assembly. It is written into the temp directory, so the final Directory.Delete
            // removes it.
            File.WriteAllText(bootstrap, $"<objects><object id='GuiApplication' type='{typeof(TestGuiApplication).FullName}, Ixdalin.Tests'/></objects>");
            // The wiring file is found relative to the test run's base directory, so it has to be
            // deployed next to the build output.
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(new[] { bootstrap });
            provider.PushContext(section.ObjectDefinitions("Authentication", Condition.Allways));
            provider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            CameoService.RegisterCameoSpace(space, 1);
        }

        public void Dispose()
        {
            // The selection is cleared before the space is unregistered, so the static service is
            // never left pointing at a pane of a removed space.
            CameoService.SelectedCameo = null;
            CameoService.UnregisterCameoSpace(space);
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
            // The broker is disposed before the storage it was built on, and the directory is
            // deleted only after both are disposed.
            broker.Dispose();
            storage.Dispose();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ACameraNumberTypedOnTheKeyboardShowsThatCameraInTheSelectedPane()
        {
            var gate = CameoServiceTests.CameraObject("Gate");
            var yard = CameoServiceTests.CameraObject("Yard");
            broker.Add(gate);
            broker.Add(yard);
            // The two cameras get neighbouring numbers. With 4712 typed, the command has to match
            // Yard exactly rather than take the first camera it finds.
            gate.SetNewLogicalNumber(4711);
            yard.SetNewLogicalNumber(4712);
            // Selecting pane 1 and then checking that pane 0 stays empty shows that only the
            // selected pane is filled.
            CameoService.SelectedCameo = space[1];
            var numeric = ServiceProvider.GetObject<KeyboardNumericStateProvider>("KeyboardNumericStateProvider");
            // The input mode is set to camera number before the digits are given.
            numeric.SetState(KeyboardNumericType.CameraNumber);
            numeric.Numeric = 4712;

            ServiceProvider.GetObject<HostApplication.Api.Command>("DczSelectCameraCommand").Execute();

            Assert.Same(yard, space[1].Displayable.Extract<ICamera>());
            Assert.Null(space[0].Displayable);
        }
    }
}
