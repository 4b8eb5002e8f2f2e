/*
 * Brings up the operator client's sequence controller as it is after a log-on and drives it the
 * way an operator would. The constructor registers the core packages, opens a per-test repository
 * and routes ObjectRepositoryAccess to its broker. It then pushes a bootstrap GuiApplication, the
 * Authentication definitions and the ComponentWiring definitions, in that order. Finally it
 * registers a 2 by 1 pane space, resolves CameoSequenceController and starts the application. The
 * tests drop cameras on a pane, use a folder's context menu or replace a pane's camera, and check
 * through CameoSequenceDiscoveryService which sequence runs in which pane.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.CameoSystem;
using Ixdalin.Tests.ClientAlarms;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.CameoSequences;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.DragAndDrop.DragAndDropFormats;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Client.OpClient.StructuralTree.Support;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.Frontend.Shared.StructuralTree;
using Ixdalin.Vms.Shared.Sequences;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.CameoSequences
{
    /// <summary>
    /// 053's CameoSequenceController as 243 makes it after the log-on (CameoSequences.xml, on the log-on's operator
    /// options of Authentication.xml): once the application has started, cameras dropped on a live pane run there as a
    /// sequence.
    /// </summary>
    public class CameoSequenceControllerTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "seqctl-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This is read at field initialisation, before the constructor overrides it, so Dispose
        /// can restore the process-wide value.
        /// </summary>
        private readonly IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
        private readonly StorageManager storage = new StorageManager(new FileStorage());
        private readonly ObjectBroker broker;
        /// <summary>
        /// Two columns by one row gives panes 0 and 1.
        /// </summary>
        private readonly IndexedSpace space = new IndexedSpace(2, 1);

        public CameoSequenceControllerTests()
        {
            Directory.CreateDirectory(dir);
            RegisterCorePackages.Register();
            storage.Open(Path.Combine(dir, "elements.gartevo"));
            broker = new ObjectBroker(storage);
            broker.Transaction.Begin();
            // GetTransparentProxy gives an IObjectRepositoryAccess proxy over this broker, so code
            // that goes through ObjectRepositoryAccess sees this test's repository.
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());

            string bootstrap = Path.Combine(Path.GetTempPath(), "bootstrap-" + Guid.NewGuid() + ".xml");
            // Only GuiApplication is defined here; its type name carries the Ixdalin.Tests
            // assembly so it can be resolved from the XML.
            File.WriteAllText(bootstrap, $"<objects><object id='GuiApplication' type='{typeof(TestGuiApplication).FullName}, Ixdalin.Tests'/></objects>");
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(new[] { bootstrap });
            // Authentication is pushed before ComponentWiring, so its objects are already on the
            // stack when the component definitions are added.
            provider.PushContext(section.ObjectDefinitions("Authentication", Condition.Allways));
            provider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            File.Delete(bootstrap);

            // The space is registered before the controller is created and the application is
            // started.
            CameoService.RegisterCameoSpace(space, 1);
            // The result is discarded; the call creates the controller before Start is called.
            ServiceProvider.GetObject<object>("CameoSequenceController");
            ((TestApplication)ServiceProvider.GetObject<HostApplication.ApiHost.IApplication>("GuiApplication")).Start();
        }

        public void Dispose()
        {
            CameoService.UnregisterCameoSpace(space);
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
            broker.Dispose();
            storage.Dispose();
            Directory.Delete(dir, true);
        }

        private InstanceId Camera(string name)
        {
            var camera = new StreamingGatewayCameraDataObject { DisplayName = name };
            broker.Add(camera);
            // Pairs the new camera's id with Guid.Empty, the same second id that the tree nodes
            // and loaders in these tests use.
            return new InstanceId(camera.Id, Guid.Empty);
        }

        /// <summary>Drops the cameras on the space at the point, as the tree's drag of a folder does.</summary>
        private void Drop(int x, int y, params InstanceId[] cameras)
        {
            // The drag data is stored under the format type's full name, with the cameras in the
            // order given.
            var data = new System.Windows.Forms.DataObject(typeof(MultiDeviceDragAndDropFormat).FullName, new MultiDeviceDragAndDropFormat(cameras));
            // OnDragDrop is protected, so it is reached by reflection; the arguments are no key
            // state, the point (x, y), and Copy as both the allowed and the chosen effect.
            typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(space, new object[] { new DragEventArgs(data, 0, x, y, DragDropEffects.Copy, DragDropEffects.Copy) });
        }

        /// <summary>A folder of the logical tree under the mouse, with a camera node per camera.</summary>
        private class Folder : Control, IStructuralTree, IStructuralTreeNode, IContext
        {
            /// <summary>
            /// A camera leaf; DisplayName and LinkedObjectId cast LinkedObject to a camera, so any
            /// other object there throws InvalidCastException.
            /// </summary>
            private class Node : IStructuralTreeNode
            {
                public string DisplayName => ((StreamingGatewayCameraDataObject)LinkedObject).DisplayName;
                public object LinkedObject { get; set; }
                public Guid LinkedObjectId => ((StreamingGatewayCameraDataObject)LinkedObject).Id;
                public Guid LinkedObjectServerId => Guid.Empty;
                public bool IsFolder => false;
                public IList<IStructuralTreeNode> Nodes { get; } = new List<IStructuralTreeNode>();
            }

            /// <summary>
            /// The folder is its own NodeUnderCursor and its own context, with one camera node per
            /// camera in the order given.
            /// </summary>
            public Folder(params StreamingGatewayCameraDataObject[] cameras) { Nodes = cameras.Select(c => (IStructuralTreeNode)new Node { LinkedObject = c }).ToList(); }
            public StructuralTreeType StructuralTreeType => StructuralTreeType.Logical;
            public IStructuralTreeNode NodeUnderCursor => this;
            /// <summary>
            /// This name becomes the sequence's name in the Show as Sequence test.
            /// </summary>
            public string DisplayName => "Entrances";
            public object LinkedObject => null;
            public Guid LinkedObjectId => Guid.Empty;
            public Guid LinkedObjectServerId => Guid.Empty;
            public bool IsFolder => true;
            public IList<IStructuralTreeNode> Nodes { get; }
            public Control Control => this;
            public System.Drawing.Point Point => System.Drawing.Point.Empty;
        }

        /// <summary>
        /// Returns null when the pane has no content, through the null-conditional access.
        /// </summary>
        private static string Shown(ICameo pane) => pane.Content?.CameoDisplayable.DisplayName;

        [Fact]
        public void CamerasDroppedOnALivePaneRunThereAsASequenceOfTheOperatorsDwellTime()
        {
            // The test expects x = 150 to land in pane 1; the third test's x = 50 lands in pane 0.
            Drop(150, 50, Camera("Gate"), Camera("Yard"));

            ISequence sequence = ServiceProvider.GetObject<ICameoSequenceDiscoveryService>("CameoSequenceDiscoveryService").Find(space[1]);
            try
            {
                Assert.Equal(SequenceState.PlayForward, sequence.State);
                Assert.Equal("Gate", Shown(space[1]));
                Assert.Null(space[0].Content);
                // No dwell time is set in this test, and both steps get 10.
                Assert.Equal(new[] { 10, 10 }, sequence.SequenceSteps.Select(s => s.DwellTime));
            }
            finally
            {
                // The sequence is disposed in finally, so it ends even when an assert fails.
                sequence.Dispose();
            }
        }

        /// <summary>The tree's "Show as Sequence" on a folder runs its cameras in the selected live pane, each for the operator's dwell time.</summary>
        [Fact]
        public void ShowAsSequenceOnAFolderRunsItsCamerasInTheSelectedPane()
        {
            // These are added directly rather than through Camera, because the folder's nodes need
            // the data objects themselves.
            var gate = new StreamingGatewayCameraDataObject { DisplayName = "Gate" };
            var yard = new StreamingGatewayCameraDataObject { DisplayName = "Yard" };
            broker.Add(gate);
            broker.Add(yard);
            // The operator's dwell time is set to 25 before the menu runs, and each step takes
            // that value.
            ServiceProvider.GetObject<Vms.Client.OpClient.UserOptions.Imp.UserOptions>("UserOptions").UserPreferences.OfTypeInt()["SequencingDwellTime"] = 25;
            // The sequence starts in the selected pane, so pane 0 is selected first; finally
            // clears this static selection.
            CameoService.SelectedCameo = space[0];
            try
            {
                var menu = ServiceProvider.GetObject<IContextMenuProvider>("ShowAsAutomatedSequenceContextMenuProvider").Menu(new Folder(gate, yard));
                menu.MenuItems[0].PerformClick();

                ISequence sequence = ServiceProvider.GetObject<ICameoSequenceDiscoveryService>("CameoSequenceDiscoveryService").Find(space[0]);
                // The name comes from the folder's DisplayName.
                Assert.Equal("Entrances", sequence.Name);
                Assert.Equal("Gate", Shown(space[0]));
                Assert.Equal(new[] { 25, 25 }, sequence.SequenceSteps.Select(s => s.DwellTime));
                sequence.Dispose();
            }
            finally
            {
                CameoService.SelectedCameo = null;
            }
        }

        /// <summary>A camera put into a pane in place of its sequence's ends the sequence and clears the pane's sequence state.</summary>
        [Fact]
        public void ACameraReplacingASequencesContentUnloadsTheSequence()
        {
            Drop(50, 50, Camera("Gate"), Camera("Yard"));
            var discovery = ServiceProvider.GetObject<ICameoSequenceDiscoveryService>("CameoSequenceDiscoveryService");
            ISequence sequence = discovery.Find(space[0]);
            try
            {
                // Putting another camera into pane 0 replaces the sequence's content.
                space[0].Displayable = CameoServiceTests.Camera("Hall");

                Assert.Equal(SequenceState.Stop, sequence.State);
                Assert.Empty(discovery.FindAll());
                // The pane's sequence tool goes to Disabled, and its info text, which showed the
                // sequence name, is emptied.
                Assert.Equal(CameoToolState.Disabled, space[0].SequenceTool.State);
                Assert.Equal(string.Empty, space[0].InfoText);
            }
            finally
            {
                sequence.Dispose();
            }
        }
    }
}
