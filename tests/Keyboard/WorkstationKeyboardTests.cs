/*
 * Starts the operator client's workstation keyboard plug-in from the client wiring and checks how
 * IntuiKey input reaches the cameo panes. The constructor prepares a temporary folder with a COM1
 * device node, a file-backed broker behind repository access, and the Workstation whose keyboard
 * sits on COM1. It then pushes four contexts in order: a bootstrap holding the test GUI
 * application, the Authentication wiring, local definitions for options, profile, permissions,
 * tree and actions, and the ComponentWiring. A two-pane cameo space is registered per test;
 * Dispose unregisters it and restores the working directory and repository access.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.CameoSequences;
using Ixdalin.Tests.CameoSystem;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.UserOptions;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.Client.Shared.PtzController;
using Ixdalin.Vms.Shared.Keyboard;
using Ixdalin.Vms.Shared.Keyboard.IntuiKeyboard;
using Ixdalin.Vms.Shared.Keyboard.IntuiKeyboard.Workstation;
using Ixdalin.Vms.Shared.UserService;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.Keyboard
{
    /// <summary>This workstation with an IntuiKey keyboard on port 0 (COM1), the keyboard's options, and the log-on's
    /// permissions of a user allowed the PTZ of every camera.</summary>
    public sealed class Workstation : IWorkstationProfileProvider, INonGraphicalUserOptions
    {
        /// <summary>
        /// Static because the container builds its own Workstation instances for several ids, and
        /// all of them must report the workstation set by the test constructor.
        /// </summary>
        public static WorkstationDataObject Local;
        public WorkstationDataObject LocalWorkstation => Local;
        public int KeyboardDefaultServerLogicalNumber { get; set; }
        public bool AutomaticKeyboardPtzModeOnDomeSelection => true;
        /// <summary>
        /// This is the factory method of the UserPermissions definition; the handler keyed PTZ
        /// returns true whatever its arguments.
        /// </summary>
        public static IUserPermissions Permissions => Tests.DeviceControl.Answering.Of<IUserPermissions>(
            new System.Collections.Generic.Dictionary<string, Func<object[], object>> { ["PTZ"] = a => true });
    }

    /// <summary>The workstation keyboard (067) as the operator client's ComponentWiring (243's Keyboard.xml) starts it.
    /// Mono names no serial port COM1: the test's folder holds COM1 as a device node of the machine's first serial line (ttyS0).</summary>
    public class WorkstationKeyboardTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "intuikey-" + Guid.NewGuid().ToString("N"));
        private readonly string cwd = Environment.CurrentDirectory;
        private readonly IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
        private readonly StorageManager storage = new StorageManager(new FileStorage());
        private readonly ObjectBroker broker;
        /// <summary>
        /// Both tests use its panes as space[0] and space[1].
        /// </summary>
        private readonly IndexedSpace space = new IndexedSpace(2, 1);

        public WorkstationKeyboardTests()
        {
            Directory.CreateDirectory(dir);
            // WaitForExit makes sure the node exists before the plug-in can open the port.
            Process.Start("mknod", $"{Path.Combine(dir, "COM1")} c 4 64").WaitForExit();
            RegisterCorePackages.Register();
            storage.Open(Path.Combine(dir, "elements.gartevo"));
            broker = new ObjectBroker(storage);
            broker.Transaction.Begin();
            // From here on, repository lookups made by the wired components go to this broker and
            // its open transaction.
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
            Workstation.Local = new WorkstationDataObject("Desk") { Keyboard = new IntuiKeyDataObject(new SerialPortDataObject("COM1")) };
            string bootstrap = Path.Combine(dir, "bootstrap.xml"), local = Path.Combine(dir, "local.xml");
            File.WriteAllText(bootstrap, $"<objects><object id='GuiApplication' type='{typeof(TestGuiApplication).FullName}, Ixdalin.Tests'/></objects>");
            File.WriteAllText(local, "<objects><object id='UserOptions' type='Ixdalin.Tests.Keyboard.Workstation, Ixdalin.Tests'/>" +
                "<object id='WorkstationProfileProvider' type='Ixdalin.Tests.Keyboard.Workstation, Ixdalin.Tests'/>" +
                "<object id='UserPermissions' type='Ixdalin.Tests.Keyboard.Workstation, Ixdalin.Tests' factory-method='Permissions'/><object id='Tree' type='Ixdalin.Tests.Keyboard.Tree, Ixdalin.Tests'/>" +
                "<object id='Actions' type='Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.ModeImp.LogicalTreeModeActionProviderServiceFactory, Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode'><constructor-arg ref='Tree'/><constructor-arg ref='Tree'/></object></objects>");
            // The path is relative to the test's base directory and leads to the client's
            // OpClientOnly.config, whose WiringDef section yields the definition files for each
            // group.
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            // Push order matters because later contexts override earlier ones. The local
            // definitions follow Authentication, and ComponentWiring comes last, so it is wired
            // against all of them.
            provider.PushContext(new[] { bootstrap });
            provider.PushContext(section.ObjectDefinitions("Authentication", Condition.Allways));
            provider.PushContext(new[] { local });
            provider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            CameoService.RegisterCameoSpace(space, 1);
        }

        public void Dispose()
        {
            // The tests change the working directory, so it is put back here.
            Environment.CurrentDirectory = cwd;
            CameoService.SelectedCameo = null;
            CameoService.UnregisterCameoSpace(space);
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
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
            gate.SetNewLogicalNumber(4711);
            yard.SetNewLogicalNumber(4712);
            var proxies = ServiceProvider.GetObject<ICameoDisplayableProxyFactory>("CameoDisplayableProxyFactory");
            // Both panes start on Gate; only the selected second pane is expected to change.
            space[0].Displayable = proxies.CreateCameoDisplayable(gate);
            space[1].Displayable = proxies.CreateCameoDisplayable(gate);
            // COM1 is given without a folder, so the folder holding the node must be the current
            // directory before Start.
            Environment.CurrentDirectory = dir;
            var plugIn = ServiceProvider.GetObject<IKeyboardPlugIn>("KeyboardPlugIn");
            plugIn.Start();
            // Start attaches exactly one keyboard, the one on the workstation's COM1.
            var keyboard = IntuiWorkstationKeyboard.Attached.Single();
            CameoService.SelectedCameo = space[1];

            // The digits build the logical number 4712, Yard's, and the Camera key shows it in the
            // selected pane.
            foreach (var key in new[] { IntuiKey.Digit4, IntuiKey.Digit7, IntuiKey.Digit1, IntuiKey.Digit2, IntuiKey.Camera })
                keyboard.Press(key);

            Assert.Same(yard, space[1].Displayable.Extract<ICamera>());
            Assert.Same(gate, space[0].Displayable.Extract<ICamera>());
            // After the switch, the keyboard reports monitor group 1, monitor 2 and logical number
            // 4712.
            Assert.Equal(new[] { 1, 2, 4712 }, new[] { keyboard.MonitorGroupNr, keyboard.MonitorNr, keyboard.LogicalNr });

            // A number no camera has leaves the pane as it is, and the keyboard signals the error.
            foreach (var key in new[] { IntuiKey.Digit9, IntuiKey.Digit9, IntuiKey.Camera })
                keyboard.Press(key);
            Assert.Same(yard, space[1].Displayable.Extract<ICamera>());
            Assert.Equal(1, keyboard.Errors);
            plugIn.Stop();
            // Stop detaches the keyboard, so Attached is empty again.
            Assert.Empty(IntuiWorkstationKeyboard.Attached);
        }

        /// <summary>A DiBos camera of a station's recorder, a dome or a fixed one.</summary>
        private static ICamera DibosCamera(bool dome)
        {
            // The package is loaded by name and registered with the type manager before any of its
            // types is created; the instances are made by reflection with nonpublic constructors
            // allowed.
            Assembly package = Assembly.Load("ObjectRepository.Packages.Dibos");
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(package);
            object recorder = Activator.CreateInstance(package.GetType("ObjectRepository.Packages.Dibos.DiBosServerDeviceDataObject"), true);
            var camera = (CameraDataObject)Activator.CreateInstance(package.GetType("ObjectRepository.Packages.Dibos.DiBosCameraDataObject"), true);
            camera.DisplayName = dome ? "Dome" : "Door";
            camera.IsDomeCamera = dome;
            // The camera is added to the recorder's Cameras collection by reflection, since both
            // types are only known by name here.
            object cameras = recorder.GetType().GetProperty("Cameras").GetValue(recorder, null);
            cameras.GetType().GetMethod("Add").Invoke(cameras, new object[] { camera });
            return camera;
        }

        /// <summary>The PTZ controller the keyboard's joystick moves (none unless it is in the PTZ mode).</summary>
        private static object PtzController(IntuiWorkstationKeyboard keyboard)
        {
            // Reads the keyboard's nonpublic JoystickModes and, when the current mode is PtzMode,
            // its private controller field; any other mode yields null.
            var modes = (JoystickModeController)typeof(IntuiKeyboardBase).GetProperty("JoystickModes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keyboard);
            return modes.Current is PtzMode ? typeof(PtzMode).GetField("controller", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(modes.Current) : null;
        }

        [Fact]
        public void ADibosDomeInTheSelectedPaneGetsItsDomeControllerThroughTheClientsDomeServiceAFixedCameraNone()
        {
            var proxies = ServiceProvider.GetObject<ICameoDisplayableProxyFactory>("CameoDisplayableProxyFactory");
            space[0].Displayable = proxies.CreateCameoDisplayable(DibosCamera(true));
            space[1].Displayable = proxies.CreateCameoDisplayable(DibosCamera(false));
            Environment.CurrentDirectory = dir;
            var plugIn = ServiceProvider.GetObject<IKeyboardPlugIn>("KeyboardPlugIn");
            plugIn.Start();
            var keyboard = IntuiWorkstationKeyboard.Attached.Single();

            // Only the pane selection changes here. AutomaticKeyboardPtzModeOnDomeSelection is
            // true, so the dome is expected to yield a DomeController, while the fixed camera
            // leaves the keyboard with no PTZ controller.
            CameoService.SelectedCameo = space[0];
            Assert.IsType<DomeController>(PtzController(keyboard));
            CameoService.SelectedCameo = space[1];
            Assert.Null(PtzController(keyboard));
            plugIn.Stop();
        }
    }
}
