/*
 * Loads the SNMP trap UI assembly through a plug-in list, with repository access redirected to a
 * broker over a temporary file store. It then uses the extension's menu item to add a trap
 * receiver and drives its editor's buttons and IP range grid. The checks cover the address the
 * editor writes into a range and the lists the editor creates when the receiver has none. The
 * repository access override and the loaded plug-ins are set and undone inside the same method.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Vms.Config;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Snmp;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.SnmpTrap;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.ConfigClientExtensions
{
    /// <summary>
    /// The SNMP trap extension (109) as P4 loads it: named in a plug-in list, loaded by the host's plug-in loader; the
    /// configuration is the test's broker.
    /// </summary>
    public class SnmpTrapExtensionTests
    {
        [Fact]
        public void Loaded_extension_adds_a_trap_receiver_whose_editor_takes_a_sender_address_and_drops_an_invalid_one()
        {
            // The WinForms form and controls are all created and driven inside Sta.Run.
            Sta.Run(() => LoadAddAndEdit());
        }

        private static void LoadAddAndEdit()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ext109_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The override below is global, so the previous access is kept for the finally block
            // to restore.
            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            RegisterCorePackages.Register();
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(SnmpTrapReceiverDeviceDataObject).Assembly);
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "elements.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    // The extension reaches the configuration through ObjectRepositoryAccess, so
                    // that access is pointed at a transparent proxy over the test broker while the
                    // transaction is open.
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
                    try
                    {
                        string list = Path.Combine(dir, "ConfigClientPlugins.xml");
                        // The list names the UI assembly by its file location; the menu item and
                        // the editor used below come from what the loader reads here.
                        File.WriteAllText(list, "<PlugIns><PlugIn Assembly=\"" + typeof(Ixdalin.Vms.Config.SnmpTrapUiControls.SnmpTrapEntryPoint).Assembly.Location + "\" /></PlugIns>");
                        var loader = new XmlBatchLoader();
                        loader.Load(list);

                        var node = new RMonAndSnmpNode("RMON + SNMP", null);
                        Menu menu = ((Ixdalin.Controls.Toolkit.MenuProvider)MenuProviderFactory.MenuProvider).Menu(node);
                        // Single fails unless exactly one item has this text, and clicking it must
                        // leave exactly one receiver in the node's extent.
                        menu.MenuItems.Cast<MenuItem>().Single(item => item.Text == "Add SNMP Trap Receiver").PerformClick();
                        var receiver = (SnmpTrapReceiverDeviceDataObject)node.Extent(broker).Cast<object>().Single();

                        var editor = EditorProviderFactory.Instance.Editor(typeof(SnmpTrapReceiverDeviceDataObject));
                        using (var form = new Form())
                        {
                            form.Controls.Add(editor.Editor);
                            // The editor is hosted in a shown form before it is activated with the
                            // receiver.
                            form.Show();
                            editor.OnActivate(new[] { receiver });
                            ControlTree.Descendants(editor.Editor).OfType<UltraButton>().Single(b => b.Name == "btnAddRangeFrom").PerformClick();
                            // Cell editing goes through an inner DataGridView, found as the grid's
                            // only DataGridView descendant.
                            var view = ControlTree.Descendants(ControlTree.Descendants(editor.Editor).OfType<UltraGrid>().Single(g => g.Name == "gridIpRanges")).OfType<DataGridView>().Single();
                            var range = (SnmpTrapDeviceRangeDataObject)receiver.NetworkAddressList.SnmpTrapDeviceList.Cast<object>().Single();

                            // Two addresses joined by ';' are not taken, so RangeFrom stays empty;
                            // a single address is written straight into the range.
                            view.EditingControl.Text = "10.0.0.5 ; 10.0.0.6";
                            Assert.Equal(string.Empty, range.RangeFrom);
                            view.EditingControl.Text = "10.0.0.5";
                            Assert.Equal("10.0.0.5", range.RangeFrom);

                            // A receiver without an address list gets one for its first range.
                            receiver.NetworkAddressList = null;
                            // Activating again makes the editor see the cleared list before the
                            // button is clicked.
                            editor.OnActivate(new[] { receiver });
                            ControlTree.Descendants(editor.Editor).OfType<UltraButton>().Single(b => b.Name == "btnAddRangeFrom").PerformClick();
                            Assert.Single(receiver.NetworkAddressList.SnmpTrapDeviceList.Cast<object>());

                            // A receiver without filter rules gets a Custom list for its first rule.
                            receiver.SnmpTrapFilterRules = null;
                            editor.OnActivate(new[] { receiver });
                            ControlTree.Descendants(editor.Editor).OfType<UltraButton>().Single(b => b.Name == "btnAddFilterRule").PerformClick();
                            Assert.Single(receiver.SnmpTrapFilterRules.SnmpTrapFilterSettings.Cast<object>());
                            Assert.Equal(SnmpTrapFilterListTypes.Custom, receiver.SnmpTrapFilterRules.ListType);
                        }
                        // Plug-ins are unloaded while the broker and storage are still open.
                        loader.Unload();
                    }
                    finally
                    {
                        // Runs even when an assertion fails, so later tests see the original
                        // repository access.
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                    }
                }
            }
            // Removes the database file and plug-in list once the storage is disposed.
            Directory.Delete(dir, true);
        }
    }
}
