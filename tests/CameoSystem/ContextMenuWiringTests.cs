/*
 * Builds the operator client's wiring around a real object repository held in a temporary folder
 * and a 2 x 1 space registered on monitor 1, then right-clicks panes and checks which menu entries
 * appear and what clicking them does. The constructor opens file storage, begins a broker
 * transaction, routes all repository access through that broker, writes a temporary object file
 * that supplies the GUI application, user permissions, permission group provider and central
 * server manager from test types, and pushes the Authentication, log-on and ComponentWiring
 * contexts in that order. Dispose undoes these steps in reverse: it unregisters the space,
 * restores the repository access, disposes broker and storage and deletes the folder. The menu is
 * built through the menu manager's non-public Menu method, so it is never shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.CameoSequences;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.DeviceApi;
using Ixdalin.Tests.DeviceControl;
using Ixdalin.Tests.OperatorClient;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.CameoSequences;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using ObjectRepository;
using Ixdalin.Vms.Shared.Sequences;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Sequence;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.CameoSystem
{
    /// <summary>
    /// A right click on a pane, through the context menu manager of 243's ComponentWiring (AlarmList.xml) with the
    /// providers the wiring gives it (057's pane menu, 053's sequence menus, 076's, 070's), after a log-on.
    /// </summary>
    public class ContextMenuWiringTests : IDisposable
    {
        /// <summary>
        /// A new folder per test instance, named with a fresh GUID, so runs never share storage
        /// files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ctxmenu-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured before the constructor overrides it, so Dispose can put the global repository
        /// access back.
        /// </summary>
        private readonly IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
        private readonly StorageManager storage = new StorageManager(new FileStorage());
        private readonly ObjectBroker broker;
        /// <summary>
        /// Two panes in one row, indexed 0 and 1; the constructor registers the space under monitor
        /// 1.
        /// </summary>
        private readonly IndexedSpace space = new IndexedSpace(2, 1);

        /// <summary>
        /// Factory method named by the UserPermissions object in the log-on file; the returned stub
        /// answers true for MetaData.
        /// </summary>
        public static Vms.Shared.UserService.IUserPermissions Permissions => Answering.Of<Vms.Shared.UserService.IUserPermissions>(
            new Dictionary<string, Func<object[], object>> { ["MetaData"] = a => true });

        /// <summary>
        /// Assembly-qualified type name in the form "Full.Type.Name, AssemblyName", as the type
        /// attributes of the object file need.
        /// </summary>
        private static string Type<T>() => typeof(T).FullName + ", " + typeof(T).Assembly.GetName().Name;

        public ContextMenuWiringTests()
        {
            Directory.CreateDirectory(dir);
            RegisterCorePackages.Register();
            // The storage file lives inside the temporary folder, so deleting the folder in
            // Dispose removes it.
            storage.Open(Path.Combine(dir, "elements.gartevo"));
            broker = new ObjectBroker(storage);
            broker.Transaction.Begin();
            // From here every lookup through ObjectRepositoryAccess reaches this broker, so the
            // sequence added by a test can be found by the wired services.
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());

            string logOn = Path.Combine(Path.GetTempPath(), "logon-" + Guid.NewGuid() + ".xml");
            // Objects that the wired components fetch after log-on, each made from a test type or
            // one of its factory methods.
            File.WriteAllText(logOn, "<objects>" +
                $"<object id='GuiApplication' type='{Type<TestGuiApplication>()}'/>" +
                $"<object id='UserPermissions' type='{Type<ContextMenuWiringTests>()}' factory-method='Permissions'/>" +
                $"<object id='PermissionGroupProvider' type='{Type<LogOn>()}' factory-method='Instance'/>" +
                "<object id='CentralServerManager' type='Ixdalin.Tests.OpClientIntrusionPanel.LogOn, Ixdalin.Tests' factory-method='CentralServerManager'/></objects>");
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(section.ObjectDefinitions("Authentication", Condition.Allways));
            provider.PushContext(new[] { logOn });
            // ComponentWiring is pushed last, so its objects sit on top of the authentication and
            // log-on contexts pushed before it.
            provider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            File.Delete(logOn);
            // The right-clicked panes must belong to a registered space for the cameo service to
            // know them.
            CameoService.RegisterCameoSpace(space, 1);
        }

        public void Dispose()
        {
            CameoService.UnregisterCameoSpace(space);
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
            broker.Dispose();
            storage.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>The menu a right click in the middle of the pane shows (Trigger shows it, modal, at that point).</summary>
        private static ContextMenu RightClick(Control pane) =>
            (ContextMenu)typeof(ContextMenuProviderMgr).GetMethod("Menu", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(ServiceProvider.GetObject<IContextMenuProviderMgr>("ContextMenuProviderMgr"), new object[] { pane, pane.PointToScreen(new Point(50, 50)) });

        /// <summary>
        /// Flattens a menu depth first, each item followed by its sub-items, so "Show stream" is
        /// followed by "Stream 1", "Stream 2" and "Transcoded".
        /// </summary>
        private static IEnumerable<MenuItem> Items(Menu menu) => menu.MenuItems.Cast<MenuItem>().SelectMany(i => new[] { i }.Concat(Items(i)));

        [Fact]
        public void ARightClickOnALivePaneWithACameraOffersItsStreamsAndCloseClosesIt()
        {
            Pane pane = space[0];
            // The camera has two encoder streams, which become the two stream entries of the menu.
            pane.Displayable = CameoServiceTests.Camera("Entrance");

            ContextMenu menu = RightClick(pane);
            Assert.Equal(new[] { "Close", "Show stream", "Stream 1", "Stream 2", "Transcoded" }, Items(menu).Select(i => i.Text));
            // Single throws unless exactly one "Close" entry exists; clicking it runs the close
            // action on the pane.
            Items(menu).Single(i => i.Text == "Close").PerformClick();

            // Pane.Close sets the displayable to null, which empties Content.
            Assert.Null(pane.Content);
        }

        /// <summary>
        /// An empty pane (its default content) has no menu; a maximized one offers Minimize, one whose close tool is off
        /// no Close.
        /// </summary>
        [Fact]
        public void WhatAPaneOffersFollowsItsState()
        {
            Pane pane = space[1];
            // A content that is an IDefaultCameoContent makes the pane count as empty, so the
            // manager returns no menu.
            pane.Factory = d => Answering.Of<IDefaultCameoContent>(new Dictionary<string, Func<object[], object>> { ["get_CameoDisplayable"] = a => d });
            pane.Displayable = CameoServiceTests.Camera("Hall");
            Assert.Null(RightClick(pane));

            // Back to video content, so a menu is offered again.
            pane.Factory = CameoServiceTests.VideoContent;
            pane.Displayable = CameoServiceTests.Camera("Hall");
            pane.Maximized = true;
            // A maximized pane whose close tool is disabled offers Minimize in place of Close;
            // only top-level entries are compared below.
            pane.CloseTool.State = CameoToolState.Disabled;
            Assert.Equal(new[] { "Minimize", "Show stream" }, RightClick(pane).MenuItems.Cast<MenuItem>().Select(i => i.Text));

            // Each RightClick builds a fresh menu; its first entry is Minimize, and clicking it
            // clears Maximized.
            RightClick(pane).MenuItems[0].PerformClick();
            Assert.False(pane.Maximized);
        }

        /// <summary>
        /// A pane running a sequence gets 053's Unload Sequence merged among its own pane entries; it stops the sequence.
        /// </summary>
        [Fact]
        public void APaneRunningASequenceOffersUnloadSequenceAmongItsEntriesAndItStopsTheSequence()
        {
            // One sequence with a single step, showing camera "Gate" for the step's dwell time;
            // both objects go into the broker so the loader can find them by id.
            var data = new SequenceDataObject("Tour", 7, 1);
            broker.Add(data);
            var camera = new StreamingGatewayCameraDataObject { DisplayName = "Gate" };
            broker.Add(camera);
            var step = new SequenceStepDataItem { DwellTime = 60, Position = 0 };
            data.SequenceStepList.Add(step);
            step.SequenceStepsActionList.Add(new SequenceStepActionsDataItem { Position = 0, VideoDevice = camera });
            // The operand binds the sequence to pane 0; the loaded sequence is then started on it.
            var operand = ServiceProvider.GetObject<ICameoSequenceOperandFactory>("CameoSequenceOperandFactory").Create(space[0]);
            ISequence sequence = ServiceProvider.GetObject<ISequenceLoaderService>("SequenceLoaderService").Load(new InstanceId(data.Id, Guid.Empty), operand);
            ServiceProvider.GetObject<ICameoSequenceService>("CameoSequenceService").StartSequencing(sequence, operand, true);
            try
            {
                ContextMenu menu = RightClick(space[0]);
                // The sequence menu's "Unload Sequence" lands second, right after the pane's own
                // Close, and the pane entries such as "Show stream" follow.
                Assert.Equal(new[] { "Close", "Unload Sequence" }, menu.MenuItems.Cast<MenuItem>().Select(i => i.Text).Take(2));
                Assert.Contains("Show stream", menu.MenuItems.Cast<MenuItem>().Select(i => i.Text));
                // Index 1 is "Unload Sequence".
                menu.MenuItems[1].PerformClick();

                Assert.Equal(SequenceState.Stop, sequence.State);
                // After unloading, the sequence is stopped and the discovery service finds no
                // sequence on pane 0.
                Assert.Null(ServiceProvider.GetObject<ICameoSequenceDiscoveryService>("CameoSequenceDiscoveryService").Find(space[0]));
            }
            finally
            {
                // Disposed in finally, so a failing assertion does not leave the sequence running
                // into later tests.
                sequence.Dispose();
            }
        }
    }
}
