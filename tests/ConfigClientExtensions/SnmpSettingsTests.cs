/*
 * Opens the SNMP settings dialog through the host command manager and checks what it writes into
 * an SnmpSettingsDataObject. The wiring keeps three shipped Bootstrap objects and adds a test GUI
 * application and the compound event tests' services. The broker holds an event tree root with one
 * input state event type and its single state condition, plus the settings object. The edits run
 * from an Application.Idle handler that waits until a form named SnmpConfigurationForm is open,
 * sets the port, adds a trap receiver, unchecks the event and presses OK. A failure inside the
 * handler is stored, the dialog is closed, and the exception is rethrown once Execute returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTree;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.CompoundEvents;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Vms.Core.EventTree;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.SnmpTrap;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.ConfigClientExtensions
{
    /// <summary>
    /// The SNMP settings extension (126) as P4 loads it: named in a plug-in list, its dialog opened by its command
    /// through P4's command manager; the configuration is the test's broker, the event manager and permission
    /// services the compound event tests' ones.
    /// </summary>
    public class SnmpSettingsTests
    {
        [Fact]
        public void The_dialog_saves_the_port_a_trap_receiver_and_an_unchecked_event_into_the_settings()
        {
            Sta.Run(() => LoadAndEdit());
        }

        private static void LoadAndEdit()
        {
            string dir = Path.Combine(Path.GetTempPath(), "snmp126_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            XDocument shipped = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "340_ConfigClient", "Wiring", "ConfigClient", "Bootstrap.xml"));
            string wiring = Path.Combine(dir, "wiring.xml");
            // CommandMgr, RrasConfigurationCommand and LatestBroker come from the shipped file.
            // GuiApplication is named by its full type name plus the test assembly name, and
            // ConfigClientServices by its assembly-qualified name.
            new XDocument(new XElement("objects", shipped.Root.Elements("object").Where(o => new[] { "CommandMgr", "RrasConfigurationCommand", "LatestBroker" }.Contains((string)o.Attribute("id"))),
                new XElement("object", new XAttribute("id", "GuiApplication"), new XAttribute("type", typeof(TestGuiApplication).FullName + ", Ixdalin.Tests")),
                new XElement("object", new XAttribute("id", "ConfigClientServices"), new XAttribute("type", typeof(CompoundEventDialogTests.ConfigClientServices).AssemblyQualifiedName)))).Save(wiring);
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });

            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            RegisterCorePackages.Register();
            TypeManager.RegisterPackages(typeof(SnmpSettingsDataObject).Assembly);
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "elements.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    var root = new EventTreeRootNodeDataObject { DisplayName = "Events" };
                    broker.Add(root);
                    // DeviceDataObject holds the input type's assembly-qualified name as text.
                    // With one state condition beneath it, the dialog is expected to show this
                    // type as a StateEventNode without child nodes.
                    var inputState = new EventTypeDataObject { Name = "InputStateId", DisplayName = "Input state", DeviceType = "Input", StateType = "InputStateId", DeviceDataObject = typeof(InputDataObject).AssemblyQualifiedName };
                    root.Children.Add(inputState);
                    inputState.Children.Add(new EventStateConditionDataObject { StateCondition = "Open", EventType = inputState });
                    var settings = new SnmpSettingsDataObject(1000);
                    broker.Add(settings);
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
                    try
                    {
                        string list = Path.Combine(dir, "ConfigClientPlugins.xml");
                        File.WriteAllText(list, "<PlugIns><PlugIn Assembly=\"" + typeof(Ixdalin.Vms.Config.SnmpConfiguration.SnmpSettingsCommand).Assembly.Location + "\" /></PlugIns>");
                        var loader = new XmlBatchLoader();
                        loader.Load(list);

                        Exception failure = null;
                        EventHandler edit = null;
                        // The handler is declared before it is assigned, so the lambda can
                        // unsubscribe itself by name.
                        edit = (s, e) =>
                        {
                            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Name == "SnmpConfigurationForm");
                            // Idle fires repeatedly; until the dialog exists, the handler returns
                            // and stays subscribed.
                            if (dialog == null) return;
                            // Unsubscribing before the edits stops later idle cycles, including
                            // those while OK is processed, from running them a second time.
                            Application.Idle -= edit;
                            try
                            {
                                Find<UltraNumericEditor>(dialog, "snmpGetPortNumericEditor").Value = 8080;
                                // The address is padded with spaces; the assertion after Execute
                                // expects the stored entry trimmed.
                                Find<TextBox>(dialog, "trapReceiverTextBox").Text = " 127.0.0.1 ";
                                Find<Button>(dialog, "addTrapReceiverButton").PerformClick();
                                // All flattens the tree, and exactly one node may carry an
                                // EventNode tag: the input state event type.
                                UltraTreeNode eventNode = All(Find<UltraTree>(dialog, "eventGuiTree").Nodes).Single(n => n.Tag is EventNode);
                                Assert.IsType<StateEventNode>(eventNode.Tag);
                                Assert.Empty(eventNode.Nodes);
                                // The event starts checked, and after unchecking it the final
                                // assertion expects it in DeniedEventTypes. Its parent, whose only
                                // event it is, must turn unchecked too.
                                Assert.Equal(CheckState.Checked, eventNode.CheckedState);
                                eventNode.CheckedState = CheckState.Unchecked;
                                Assert.Equal(CheckState.Unchecked, eventNode.Parent.CheckedState);
                                Find<UltraButton>(dialog, "okButton").PerformClick();
                            }
                            catch (Exception x)
                            {
                                // An exception cannot leave the idle handler into the test, so it
                                // is stored; closing the dialog lets Execute return so it can be
                                // rethrown.
                                failure = x;
                                dialog.Close();
                            }
                        };
                        Application.Idle += edit;
                        GuiHost.CommandMgr.Execute("SnmpSettings");
                        if (failure != null) throw failure;

                        // Read from the live broker rather than a reopened file: the new port, the
                        // trimmed receiver and the unchecked event type.
                        Assert.Equal(8080, settings.SnmpGetPort);
                        Assert.Equal(new[] { "127.0.0.1" }, settings.TrapReceivers.Cast<string>());
                        Assert.Equal(new[] { inputState }, settings.DeniedEventTypes.Cast<EventTypeDataObject>());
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

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Controls.Find searches all descendants by Name; Single throws when the name is
            // absent or used twice.
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static System.Collections.Generic.IEnumerable<UltraTreeNode> All(TreeNodesCollection nodes)
        {
            // Yields each node before its children, recursing through every level, so nodes at any
            // depth are found.
            return nodes.SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
        }
    }
}
