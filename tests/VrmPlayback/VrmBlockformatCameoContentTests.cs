/*
 * Builds a throwaway file-backed object repository, routes the global repository access through
 * its broker, and loads the component wiring from the operator client's mapped config so the
 * block-format playback service can be resolved by name. The test then adds a recorder, an encoder
 * and a camera, asks the service whether it handles the camera, and drives the created stream and
 * content through set-up, an availability change and tear-down. The constructor and Dispose stay
 * paired: the constructor replaces process-wide repository access and opens storage in a temp
 * folder, and Dispose restores the saved access, releases broker and storage and deletes the
 * folder.
 */
using System;
using System.IO;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.DeviceApi;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;
using Ixdalin.Vms.Client.OpClient.Dibos.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.VrmPlayback
{
    /// <summary>
    /// The VRM block-format playback content service (071 on 406) as 243's ComponentWiring (VrmPlayback.xml) makes it,
    /// on a configuration with a camera recorded by a VRM.
    /// </summary>
    public class VrmBlockformatCameoContentTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "vrmplayback-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured before the constructor overrides it, so Dispose can put the global access
        /// implementation back.
        /// </summary>
        private readonly IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
        private readonly StorageManager storage = new StorageManager(new FileStorage());
        private readonly ObjectBroker broker;

        public VrmBlockformatCameoContentTests()
        {
            Directory.CreateDirectory(dir);
            // Registered before storage is opened and the broker created, so the camera and
            // encoder types added later are known to the type system.
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
            RegisterCorePackages.Register();
            storage.Open(Path.Combine(dir, "elements.gartevo"));
            broker = new ObjectBroker(storage);
            // The transaction stays open for the whole test; the broker.Add calls run inside it
            // and no commit is made.
            broker.Transaction.Begin();
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());

            // A temporary definition file for GuiApplication and PermissionGroupProvider, both
            // bound to test types; the provider is obtained through LogOn's Instance factory
            // method.
            string bootstrap = Path.Combine(Path.GetTempPath(), "bootstrap-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(bootstrap, $"<objects><object id='GuiApplication' type='{typeof(TestGuiApplication).FullName}, Ixdalin.Tests'/>"
                + $"<object id='PermissionGroupProvider' type='{typeof(LogOn).FullName}, Ixdalin.Tests' factory-method='Instance'/></objects>");
            // Resolved relative to the output folder, so the AppData tree must sit one level above
            // it.
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(new[] { bootstrap });
            // Pushed after the bootstrap context, so the ComponentWiring definitions stack on top
            // of it.
            provider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            File.Delete(bootstrap);
        }

        public void Dispose()
        {
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
            // The broker is disposed before the storage it was built on, the reverse of creation.
            broker.Dispose();
            storage.Dispose();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void AVrmCameraIsNotTakenAsBlockFormatButItsContentShowsTheStreamAndDisposesItWhenTornDown()
        {
            // The camera hangs under the encoder and the encoder under a plain VrmDataObject at
            // the loopback address, which gives the chain from camera to recorder.
            var vrm = new VrmDataObject("127.0.0.1", "VRM 1");
            broker.Add(vrm);
            var encoder = new VcsEncoderDeviceDataObject { PrimaryParent = vrm };
            broker.Add(encoder);
            var camera = new VcsCameraDataObject(encoder) { DisplayName = "Gate" };
            broker.Add(camera);
            // Both objects come from the wiring pushed in the constructor, looked up by their
            // definition ids.
            ICameoDisplayable displayable = ServiceProvider.GetObject<ICameoDisplayableProxyFactory>("CameoDisplayableProxyFactory").CreateCameoDisplayable(camera);
            var service = ServiceProvider.GetObject<CameoContentServiceBase>("VrmBlockformatCameoContentService");

            // Only a VSM/VRS-N recorder records in block format; a plain VRM's camera is left to the other services.
            Assert.False(service.WorksWith(displayable));
            // Although WorksWith is false, the service still creates a stream and content for the
            // camera; the cast pins the stream's type as DibosArchiveCameoContentStream.
            var stream = (DibosArchiveCameoContentStream)service.CreateStream(displayable);
            ICameoContent content = service.CreateContent(displayable);
            service.ConnectStream(content, stream);
            // SetUp is given whatever ReplaceView returns for a null view.
            content.SetUp(content.ReplaceView(null));

            Assert.Equal("Gate", content.DisplayName);
            // A fresh stream starts as Unknown; marking the archive unavailable must make the
            // content unavailable, and tearing the content down disposes the connected stream.
            Assert.Equal(DibosStreamAvailability.Unknown, stream.Availability);
            stream.SetVrmArchiveNotAvailable();
            Assert.False(((DibosCameoContent)content).IsAvailable);
            content.TearDown(null);
            Assert.Equal(DibosStreamAvailability.Disposed, stream.Availability);
        }
    }
}
