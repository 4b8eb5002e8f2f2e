/*
 * Loads the device configuration exporter through the plug-in loader and runs its command from the
 * Tools menu of the configuration main form, then checks the exported XML. The wiring is a
 * cut-down copy of the shipped Bootstrap wiring, and the data package assemblies named in the
 * shipped plug-in list are registered. An Application.Idle handler fills in the file dialog the
 * command opens. The one virtual input's name must come out with some characters replaced and its
 * id unchanged.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.OperatorClientPlugins;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.VirtualInputs;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.ConfigClientExtensions
{
    /// <summary>
    /// The device configuration exporter (092) as P4 loads it: named in a plug-in list, loaded by the host's plug-in
    /// loader, its command run from P4's main window (Tools) through P4's command manager (Bootstrap wiring), with the data
    /// packages of P4's plug-in list; the configuration is the test's broker.
    /// </summary>
    public class DeviceConfigExporterTests
    {
        [Fact]
        public void Its_command_writes_the_devices_to_the_chosen_file_with_opc_names()
        {
            Sta.Run(() => LoadAndExport());
        }

        private static void LoadAndExport()
        {
            string dir = Path.Combine(Path.GetTempPath(), "exp092_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            XDocument shipped = XDocument.Load(Path.Combine(bin, "..", "..", "..", "..", "340_ConfigClient", "Wiring", "ConfigClient", "Bootstrap.xml"));
            string wiring = Path.Combine(dir, "wiring.xml");
            // Only the command manager, RrasConfigurationCommand, LatestBroker, FilterFactory and
            // objects whose id starts with FilterT are kept, plus the test GUI application.
            new XDocument(new XElement("objects", shipped.Root.Elements("object").Where(o => new[] { "CommandMgr", "RrasConfigurationCommand", "LatestBroker" }.Contains((string)o.Attribute("id")) || (string)o.Attribute("id") == "FilterFactory" || ((string)o.Attribute("id")).StartsWith("FilterT")),
                new XElement("object", new XAttribute("id", "GuiApplication"), new XAttribute("type", typeof(TestGuiApplication).FullName + ", Ixdalin.Tests")))).Save(wiring);
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });

            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            RegisterCorePackages.Register();
            // The data packages of P4's plug-in list register their classes, as P4 loads them (the export reads the classes of all).
            foreach (XElement plugIn in XDocument.Load(Path.Combine(bin, "..", "..", "..", "..", "340_ConfigClient", "ConfigClientPlugins.xml")).Root.Elements("PlugIn"))
            {
                string assembly = (string)plugIn.Attribute("Assembly");
                // Only entries whose assembly name starts with ObjectRepository.Packages are
                // loaded, each from the test's base directory.
                if (assembly.StartsWith("ObjectRepository.Packages"))
                {
                    TypeManager.RegisterPackages(System.Reflection.Assembly.LoadFrom(Path.Combine(bin, assembly)));
                }
            }
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "elements.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    // The name contains '#' and quote characters for the export to replace.
                    var input = new VirtualInputDataObject { DisplayName = "Door#1 'east'" };
                    broker.Add(input);
                    // The exporter reads the configuration through the global access, here a proxy
                    // over this broker.
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
                    try
                    {
                        string list = Path.Combine(dir, "ConfigClientPlugins.xml");
                        File.WriteAllText(list, "<PlugIns><PlugIn Assembly=\"" + typeof(Ixdalin.Vms.Config.DeviceConfigExporter.BisConfigExporterCommand).Assembly.Location + "\" /></PlugIns>");
                        var loader = new XmlBatchLoader();
                        loader.Load(list);

                        string target = Path.Combine(dir, "bis.xml");
                        EventHandler chooseFile = null;
                        // Runs on idle until a form offers a plain drop-down ComboBox. It then
                        // unhooks itself before typing the target path and clicking Save, so it
                        // acts only once.
                        chooseFile = (s, e) =>
                        {
                            // The most recently opened form is taken as the file dialog.
                            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault();
                            // The exact type check skips classes derived from ComboBox.
                            ComboBox fileName = dialog == null ? null : ControlTree.Descendants(dialog).OfType<ComboBox>().FirstOrDefault(box => box.GetType() == typeof(ComboBox) && box.DropDownStyle == ComboBoxStyle.DropDown);
                            if (fileName == null) return;
                            Application.Idle -= chooseFile;
                            fileName.Text = target;
                            ControlTree.Descendants(dialog).OfType<Button>().Single(button => button.Text == "Save").PerformClick();
                        };
                        Application.Idle += chooseFile;
                        // Run from P4's main window: its Tools button lists the commands the extensions registered.
                        using (var form = new Ixdalin.Vms.Config.Core.ConfigMainForm("ConfigClient", new[] { new Ixdalin.Vms.Config.Core.ConfigurationControl() }))
                        {
                            form.Show();
                            // Tools is the drop-down button whose items are the commands
                            // registered by loaded extensions.
                            ToolStripDropDownButton tools = ControlTree.Descendants(form).OfType<ToolStrip>().SelectMany(t => t.Items.OfType<ToolStripDropDownButton>()).Single(b => b.Text == "Tools");
                            tools.ShowDropDown();
                            // Clicking the export item opens the file dialog, which the idle
                            // handler answers.
                            tools.DropDownItems.Cast<ToolStripItem>().Single(item => item.Text == "ExportBISConfiguration").PerformClick();
                        }

                        XElement exported = XDocument.Load(target).Root;
                        XNamespace gartevo = "file:///S3K/GARTEVOOpcServer";
                        XElement device = exported.Elements(gartevo + "VirtualInput").Single();
                        // "Door#1 'east'" becomes "Door 1  east ": the '#' and both quotes each
                        // turn into a space, which gives two spaces before "east" and a trailing
                        // one.
                        Assert.Equal("Door 1  east ", (string)device.Attribute("name"));
                        // The id attribute is the object's Id as a string.
                        Assert.Equal(input.Id.ToString(), (string)device.Attribute("id"));
                        loader.Unload();
                    }
                    finally
                    {
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                    }
                }
            }
            Directory.Delete(dir, true);
        }
    }
}
