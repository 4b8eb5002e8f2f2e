/*
 * Loads the ATM extension through the plug-in loader from a generated plug-in list. It checks that
 * the editor factory then maps ATM objects and DTP objects to their editors. The global object
 * repository access points at the test broker during the load and is restored in finally. The DTP
 * editor is hosted on a form and activated for one DTP, and it must offer only the COM ports the
 * other DTP does not use.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Vms.Config;
using Ixdalin.Vms.Config.AtmUIControls;
using Ixdalin.Vms.Config.AtmUIControls.ComPort;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Atm;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.ConfigClientExtensions
{
    /// <summary>
    /// The ATM extension (100) as P4 loads it: named in a plug-in list, loaded by the host's plug-in loader;
    /// the configuration is the test's broker.
    /// </summary>
    public class AtmExtensionTests
    {
        [Fact]
        public void Loaded_extension_gives_the_tree_its_dtp_editor_which_offers_only_the_com_ports_other_dtps_leave_free()
        {
            // The body runs through Sta.Run, as the other Windows Forms tests here do.
            Sta.Run(() => LoadAndEdit());
        }

        private static void LoadAndEdit()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ext100_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Kept so the global repository access can be put back after the test, whatever
            // happens.
            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            RegisterCorePackages.Register();
            // Registers the classes of the assembly holding DtpDataObject so the broker can store
            // DTPs.
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(DtpDataObject).Assembly);
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "elements.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    // DTP 1 occupies COM1, and the DTP under edit uses COM3.
                    broker.Add(new DtpDataObject { DisplayName = "DTP 1", ComPort = 1 });
                    var dtp = new DtpDataObject { DisplayName = "DTP 3", ComPort = 3 };
                    broker.Add(dtp);
                    // The extension reads the configuration through the static
                    // ObjectRepositoryAccess, so that access is pointed at a proxy over this
                    // broker.
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
                    try
                    {
                        string list = Path.Combine(dir, "ConfigClientPlugins.xml");
                        // The list names the extension assembly by its full path in the PlugIn
                        // element's Assembly attribute.
                        File.WriteAllText(list, "<PlugIns><PlugIn Assembly=\"" + typeof(DtpAdapterEditor).Assembly.Location + "\" /></PlugIns>");
                        var loader = new XmlBatchLoader();
                        loader.Load(list);

                        Assert.IsType<AtmAdapterEditor>(EditorProviderFactory.Instance.Editor(typeof(AtmDataObject)));
                        var editor = EditorProviderFactory.Instance.Editor(typeof(DtpDataObject));
                        Assert.IsType<DtpAdapterEditor>(editor);
                        using (var form = new Form())
                        {
                            // The editor's control is put on a form and created, so its child
                            // controls exist before activation.
                            form.Controls.Add(editor.Editor);
                            form.CreateControl();
                            editor.OnActivate(new[] { dtp });
                            ComPortComboBox ports = ControlTree.Descendants(editor.Editor).OfType<ComPortComboBox>().Single();
                            ComboBox combo = ControlTree.Descendants(ports).OfType<ComboBox>().Single();
                            // The item texts as the combo box displays them.
                            var names = combo.Items.Cast<object>().Select(combo.GetItemText).ToList();
                            // COM1 is left out because DTP 1 holds it, while the edited DTP's own
                            // COM3 is still offered. Seven names remain in total.
                            Assert.DoesNotContain("COM1", names);
                            Assert.Contains("COM3", names);
                            Assert.Equal(7, names.Count);
                            // The selection follows the edited DTP's ComPort.
                            Assert.Equal(3, ports.SelectedComPort);
                        }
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
