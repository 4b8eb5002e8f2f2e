/*
 * Runs the default password command end to end in a separate application domain, then checks what
 * its dialogs showed and what the configuration file holds afterwards. DefaultPasswordRun is
 * created in that domain and writes the configuration: a default password and two encoders, one
 * with an empty password. It registers matching devices with StandInRcpDevices, loads the device
 * tree page under adjusted Bootstrap wiring and executes the command. An Application.Idle handler
 * clicks Apply, reads the rows, closes the dialog and copies the feedback text. Those strings
 * cross back to the test, which reopens the file in a fresh broker.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Vms.Config.DeviceTree;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;
using ObjectRepository.Vms;
using Vcs.RcpPlus;
using Xunit;

namespace Ixdalin.Tests.ConfigClientExtensions
{
    /// <summary>
    /// 132's default password command as P4 runs it: registered by the device tree page (113) loaded from a plug-in
    /// list with P4's Bootstrap wiring, run through the command manager on the test's configuration; the encoders are
    /// RCP+ stand-in devices.
    /// </summary>
    public class DefaultPasswordCommandTests
    {
        [Fact]
        public void Apply_sets_the_default_password_on_the_encoder_without_one_and_the_configuration_keeps_it()
        {
            string dir = Path.Combine(Path.GetTempPath(), "dp132_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "elements.gartevo");
            // Its own application domain: Mono's Windows Forms context posts to the first thread that made one.
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
            // The domain shares the test's base directory and configuration file, so the same
            // assemblies and settings load in it.
            AppDomain p4 = AppDomain.CreateDomain("P4-DefaultPassword", null, setup);
            // DefaultPasswordRun derives from MarshalByRefObject, so this is a proxy and Run
            // executes inside the new domain, with only the string array coming back.
            var run = (DefaultPasswordRun)p4.CreateInstanceAndUnwrap(typeof(DefaultPasswordRun).Assembly.FullName, typeof(DefaultPasswordRun).FullName);
            string[] shown = run.Run(dir, file);
            X11.Unload(p4);

            // The first entry is the apply feedback: only Gate lacked a password, so one device
            // succeeded.
            Assert.Equal("1 succeeded, 0 failed, 0 unreachable, 0 not responding.", shown[0]);
            // The other entries are the dialog rows after applying. Only Gate is listed, with its
            // address, new state and the default password.
            Assert.Equal(new[] { "Gate 127.0.0.21 PasswordProtected Dflt-pass1" }, shown.Skip(1));
            // Registration is repeated because the packages were registered only in the other
            // domain.
            RegisterCorePackages.Register();
            TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var saved = new ObjectBroker(storage))
                {
                    saved.Transaction.Begin();
                    // The password is read through IProtectedDevice, and the names are sorted so
                    // the order is fixed.
                    var encoders = saved.GetAllObjects<VcsEncoderDeviceDataObject>().OrderBy(d => d.DisplayName).Select(d => d.DisplayName + " " + ((global::ObjectRepository.Packages.Vms.IProtectedDevice)d).Password);
                    // Gate now carries the default from the system settings and Yard keeps "old",
                    // so the command changed only the encoder without a password.
                    Assert.Equal(new[] { "Gate Dflt-pass1", "Yard old" }, encoders);
                }
            }

            Directory.Delete(dir, true);
        }
    }

    /// <summary>P4's side, in its own application domain: the configuration, the plug-in load and the command.</summary>
    public class DefaultPasswordRun : MarshalByRefObject
    {
        /// <summary>
        /// Returns the feedback text first, then one row per dialog device. If the rows were never
        /// read, only the feedback entry is returned.
        /// </summary>
        public string[] Run(string dir, string file)
        {
            string[] rows = null;
            string feedback = null;
            Sta.Run(() =>
            {
                string bin = AppDomain.CurrentDomain.BaseDirectory;
                XDocument shipped = XDocument.Load(Path.Combine(bin, "..", "..", "..", "..", "340_ConfigClient", "Wiring", "ConfigClient", "Bootstrap.xml"));
                string wiring = Path.Combine(dir, "wiring.xml");
                // This is the shipped Bootstrap wiring without GuiApplication and
                // PermissionsService. The test GUI application and a no-restrictions permissions
                // object take their places.
                new XDocument(new XElement("objects",
                    shipped.Root.Elements("object").Where(o => !new[] { "GuiApplication", "PermissionsService" }.Contains((string)o.Attribute("id"))),
                    new XElement("object", new XAttribute("id", "GuiApplication"), new XAttribute("type", typeof(TestGuiApplication).FullName + ", Ixdalin.Tests")),
                    new XElement("object", new XAttribute("id", "Permissions"), new XAttribute("type", typeof(NoRestrictions).FullName + ", Ixdalin.Tests")))).Save(wiring);
                // Pushing the wiring makes these objects the ones the host and the loaded plug-in
                // resolve.
                ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });
                // Work posted by the loaded UI then runs on this thread's message loop.
                System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());

                IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
                RegisterCorePackages.Register();
                TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
                // Devices at two loopback addresses; the second is given a password and the first
                // is not.
                var open = StandInRcpDevices.Add("127.0.0.21");
                var protectedOne = StandInRcpDevices.Add("127.0.0.22");
                protectedOne.Password = "old";
                foreach (var device in new[] { open, protectedOne })
                {
                    device.SetValue(RcpOpCodes.OPC_BLOCK_DEVICE_INFO, 0, new byte[] { 1 });
                }

                using (var storage = new StorageManager(new FileStorage()))
                {
                    storage.Open(file);
                    using (var broker = new ObjectBroker(storage))
                    {
                        broker.Transaction.Begin();
                        // Installing the system settings package provides the settings object
                        // whose DefaultPassword the command applies.
                        new SystemSettingsPackage().Install(broker);
                        broker.GetFirst<SystemSettingsDataObject>().DefaultPassword = "Dflt-pass1";
                        // Gate has an empty password and the address of the open device; Yard
                        // holds "old", as the second device does.
                        broker.Add(new VcsEncoderDeviceDataObject { DisplayName = "Gate", NetworkAddress = "127.0.0.21", UserName = "service", Password = string.Empty });
                        broker.Add(new VcsEncoderDeviceDataObject { DisplayName = "Yard", NetworkAddress = "127.0.0.22", UserName = "service", Password = "old" });
                        // Persisted before the global access is overridden, so the file holds the
                        // starting state.
                        broker.Transaction.Persist();
                        // The plug-in reads the configuration through the global access, here a
                        // proxy over this broker and its storage.
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new StoringAccess(broker, storage).GetTransparentProxy());
                        try
                        {
                            // The device tree page needs a root node, and the finally block clears
                            // it again.
                            DeviceTree.Root = new DeviceTreeStructureNode("Devices", null);
                            string list = Path.Combine(dir, "ConfigClientPlugins.xml");
                            File.WriteAllText(list, "<PlugIns><PlugIn Assembly=\"" + Path.Combine(bin, "Ixdalin.Vms.Config.DeviceTreePage.dll") + "\" /></PlugIns>");
                            var loader = new XmlBatchLoader();
                            loader.Load(list);

                            // Once twenty seconds have passed, the handler stops waiting for
                            // buttons to enable and clicks them anyway.
                            DateTime end = DateTime.Now.AddSeconds(20);
                            bool applied = false;
                            // Called on every idle of the message loop while the command's dialogs
                            // are open. It advances at most one step each time.
                            EventHandler drive = (s, e) =>
                            {
                                var forms = Application.OpenForms.Cast<Form>().ToList();
                                var result = forms.FirstOrDefault(f => f.Name == "ApplyFeedBack");
                                var dialog = forms.FirstOrDefault(f => f.Name == "DefaultPasswordDialog");
                                // The feedback form is handled first: once its OK is enabled, the
                                // result text is copied and OK is clicked, and nothing else runs
                                // on that idle.
                                if (result != null)
                                {
                                    var ok = ControlTree.Descendants(result).OfType<Button>().Single(b => b.Name == "btnOk");
                                    if (ok.Enabled || DateTime.Now > end)
                                    {
                                        feedback = ControlTree.Descendants(result).OfType<Label>().Single(l => l.Name == "tbResult").Text;
                                        ok.PerformClick();
                                    }
                                    return;
                                }

                                if (dialog == null)
                                {
                                    return;
                                }

                                // The device list is read by reflection from the dialog's private
                                // devicesDataSource field.
                                var source = (BindingSource)dialog.GetType()
                                    .GetField("devicesDataSource", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dialog);
                                var apply = ControlTree.Descendants(dialog).OfType<Button>().Single(b => b.Name == "btnApply");
                                // Apply is clicked only once. On a later idle, after the feedback
                                // form is gone, the rows are read and the dialog is closed.
                                if (!applied && (apply.Enabled || DateTime.Now > end))
                                {
                                    applied = true;
                                    apply.PerformClick();
                                }
                                else if (applied)
                                {
                                    rows = source.List.Cast<Vms.Config.VcsConfigurator.DefaultPassword.DefaultPasswordDevice>()
                                        .Select(d => d.DisplayName + " " + d.IpAddress + " " + d.State + " " + d.Password).ToArray();
                                    dialog.Close();
                                }
                            };
                            Application.Idle += drive;
                            // The timer keeps messages arriving, so the loop keeps going idle and
                            // the handler keeps being called while the dialogs wait.
                            using (new Timer { Interval = 100, Enabled = true })
                            {
                                GuiHost.CommandMgr.Execute("DefaultPassword");
                            }

                            // The handler is removed only after Execute has returned, so by then
                            // it must have closed every dialog.
                            Application.Idle -= drive;
                            // Persists what the command changed, so the test can read it from the
                            // file in its own domain.
                            broker.Transaction.Persist();
                            loader.Unload();
                        }
                        finally
                        {
                            DeviceTree.Root = null;
                            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                            // The devices are registered statically, so they are cleared for later
                            // tests.
                            StandInRcpDevices.Clear();
                        }
                    }
                }
            });

            // A null rows array becomes empty, so the result always has at least the feedback
            // entry.
            return new[] { feedback }.Concat(rows ?? new string[0]).ToArray();
        }
    }
}
