/*
 * Drives the compound event dialog through its controls inside a real configuration.
 * RunOnConfiguration builds a file-backed repository with an event tree of two event types, their
 * states and three devices. It routes repository access to that repository, wires the filter
 * objects from the shipped bootstrap together with ConfigClientServices, and shows the dialog
 * modally. Each test's job ticks state and object nodes with Tick, names the event, presses OK and
 * reads the saved compound event back. Exceptions in the Shown handler are kept and rethrown after
 * the dialog closes, so a failed assertion fails the test rather than ending inside the message
 * loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Infragistics.Win.UltraWinTree;
using Ixdalin.Controls.Toolkit;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Vms.Config.CompoundEvents;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Core.EventTree;
using Ixdalin.Vms.Filter;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Views;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using Xunit;

namespace Ixdalin.Tests.CompoundEvents
{
    /// <summary>
    /// The compound event dialog (094) as the event page (090) opens it: on the configuration's event tree (an input
    /// and a relay event type with their states, two inputs and a relay), with the config client's event manager
    /// (device types) and permission services in the service provider.
    /// </summary>
    public class CompoundEventDialogTests
    {
        [Fact]
        public void Two_events_make_a_compound_event_that_is_saved_into_the_configuration()
        {
            Run((dialog, broker) =>
            {
                // Tick selects the state node, then checks the named object under it.
                Tick(dialog, "InputStateId", "Closed", "Door contact");
                Tick(dialog, "RelayStateId", "RelayOn", "Siren");
                Find<TextBox>(dialog, "eventName").Text = "Door and siren";
                Find<Button>(dialog, "btnOk").PerformClick();

                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                // After the commit a new transaction is begun, so the broker stays open for the
                // lookup below and for the rest of the run.
                broker.Transaction.Commit();
                broker.Transaction.Begin();
                var device = broker[typeof(CompoundDeviceDataObject)].GetFirst<CompoundDeviceDataObject>();
                Assert.Equal(dialog.NewCompoundEventDeviceDo.Id, device.Id);
                CompoundEventDataObject compound = device.CompoundEventDataObject;
                Assert.Equal("Door and siren", compound.DisplayName);
                Assert.Equal(Gating.AND, compound.Gating);
                // Sorting by state name puts InputStateId before RelayStateId, whatever order the
                // dialog kept.
                var conditions = compound.EventConditionItems.Cast<EventConditionItem>().OrderBy(c => c.StateName).ToList();
                // Each condition is written as state name/state value/device names: one condition
                // per ticked state, each with its one device.
                Assert.Equal(new[] { "InputStateId/Closed/Door contact", "RelayStateId/RelayOn/Siren" },
                    conditions.Select(c => c.StateName + "/" + c.StateValue + "/" + string.Join(",", c.Devices.Cast<CoreDataObject>().Select(d => d.DisplayName))));
                // The display name follows the event tree: the root's name, the device type, the
                // data object's type name, the event type's display name and the state.
                Assert.Equal(@"Events\Input\InputDataObject\Input state\Closed", conditions[0].DisplayName);
            });
        }

        [Fact]
        public void Objects_of_one_state_join_in_one_condition_the_filter_narrows_the_objects_and_the_switch_turns_and_into_or()
        {
            Run((dialog, broker) =>
            {
                Tick(dialog, "InputStateId", "Closed", "Door contact");
                // "window" keeps only "Window contact", so the filter ignores case.
                Find<ComboBox>(dialog, "filterTextBox1").Text = "window";
                Assert.Equal(new[] { "Window contact" }, Find<UltraTree>(dialog, "ultraTreeObjects").Nodes.Select(n => n.Text));
                Tick(dialog, "InputStateId", "Closed", "Window contact");
                // Clearing the filter brings back every object for the relay tick.
                Find<ComboBox>(dialog, "filterTextBox1").Text = "";
                Tick(dialog, "RelayStateId", "RelayOn", "Siren");
                // Selecting the first condition gives the AND/OR switch a node to act on.
                Find<UltraTree>(dialog, "conditionTree").Nodes[0].Selected = true;
                // The tool is found by its tooltip across all tool strips; Single fails unless
                // exactly one item has that text.
                ToolStripItem switchTool = ControlTree.Descendants(dialog).OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>())
                    .Single(i => i.ToolTipText == "Switch AND/OR");
                switchTool.PerformClick();

                Find<TextBox>(dialog, "eventName").Text = "Doors or siren";
                Find<Button>(dialog, "btnOk").PerformClick();
                CompoundEventDataObject compound = dialog.NewCompoundEventDeviceDo.CompoundEventDataObject;
                Assert.Equal(Gating.OR, compound.Gating);
                var input = compound.EventConditionItems.Cast<EventConditionItem>().Single(c => c.StateName == "InputStateId");
                // Both inputs ticked under one state join one condition. Its own gating stays AND
                // while the compound's gating became OR.
                Assert.Equal(new[] { "Door contact", "Window contact" }, input.Devices.Cast<CoreDataObject>().Select(d => d.DisplayName).OrderBy(n => n));
                Assert.Equal(Gating.AND, input.Gating);
            });
        }

        private static void Tick(Form dialog, string eventName, string state, string objectName)
        {
            var states = Find<UltraTree>(dialog, "ultraTreeStates");
            // Matches only nodes tagged with a StateValueNode of that event type name and state;
            // Single throws on none or several.
            UltraTreeNode node = All(states.Nodes).Single(n => n.Tag is StateValueNode s && s.EventTypeDO.Name == eventName && s.StateCondition == state);
            node.Selected = true;
            // Checking the object's node is what adds the object to the selected state's
            // condition.
            All(Find<UltraTree>(dialog, "ultraTreeObjects").Nodes).Single(n => n.Text == objectName).CheckedState = CheckState.Checked;
        }

        private static void Run(Action<CreateCompoundEventDlg, ObjectBroker> job)
        {
            Sta.Run(() => RunOnConfiguration(job));
        }

        private static void RunOnConfiguration(Action<CreateCompoundEventDlg, ObjectBroker> job)
        {
            // A fresh directory per run holds the store and the wiring file. It is deleted only
            // after both using blocks have disposed the broker and the storage.
            string dir = Path.Combine(Path.GetTempPath(), "ce094_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            // Registration comes before any data object below is made.
            RegisterCorePackages.Register();
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "elements.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    var root = new EventTreeRootNodeDataObject { DisplayName = "Events" };
                    broker.Add(root);
                    // The device type strings "Input" and "Relay" match the keys of
                    // ConfigClientServices.DeviceTypes.
                    AddEventType(root, "InputStateId", "Input state", "Input", typeof(InputDataObject), "Open", "Closed");
                    AddEventType(root, "RelayStateId", "Relay state", "Relay", typeof(RelayDataObject), "RelayOff", "RelayOn");
                    broker.Add(new InputDataObject { DisplayName = "Door contact" });
                    broker.Add(new InputDataObject { DisplayName = "Window contact" });
                    broker.Add(new RelayDataObject { DisplayName = "Siren" });
                    // Repository lookups reach this broker until the finally block restores the
                    // saved access.
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
                    string wiring = Path.Combine(dir, "wiring.xml");
                    // The filter factory and recent list of P4's Bootstrap wiring, beside the test's services.
                    XDocument shipped = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "340_ConfigClient", "Wiring", "ConfigClient", "Bootstrap.xml"));
                    // FilterFactory and FilterTextBoxRecentList, fetched below, both start with
                    // "Filter", so this prefix keeps them.
                    new XDocument(new XElement("objects", shipped.Root.Elements("object").Where(o => ((string)o.Attribute("id")).StartsWith("Filter")),
                        new XElement("object", new XAttribute("id", "ConfigClientServices"), new XAttribute("type", typeof(ConfigClientServices).AssemblyQualifiedName)))).Save(wiring);
                    ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { wiring });
                    try
                    {
                        // The first two arguments are null; the dialog reaches the other services
                        // through the service provider.
                        using (var dialog = new CreateCompoundEventDlg(null, null, ServiceProvider.GetObject<IFilterFactory>("FilterFactory"), ServiceProvider.GetObject<IList<string>>("FilterTextBoxRecentList")))
                        {
                            // Modal, as the event page shows it; the job runs once it is shown.
                            Exception failure = null;
                            // Shown fires once the modal loop runs. The job's exception is stored
                            // rather than thrown, so Close still runs and ShowDialog returns.
                            dialog.Shown += (s, e) =>
                            {
                                try { job(dialog, broker); }
                                catch (Exception x) { failure = x; }
                                dialog.Close();
                            };
                            dialog.ShowDialog();
                            if (failure != null)
                            {
                                throw failure;
                            }
                        }
                    }
                    finally
                    {
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                    }
                }
            }
            Directory.Delete(dir, true);
        }

        private static void AddEventType(EventTreeRootNodeDataObject root, string name, string displayName, string deviceType, Type dataObjectType, params string[] states)
        {
            // The state type is the event type's own name, and the data object type is stored by
            // assembly-qualified name.
            var eventType = new EventTypeDataObject { Name = name, DisplayName = displayName, DeviceType = deviceType, StateType = name, DeviceDataObject = dataObjectType.AssemblyQualifiedName };
            root.Children.Add(eventType);
            foreach (string state in states)
            {
                // Each state becomes a child condition linked back to its event type; Tick finds
                // these by event type name and state.
                eventType.Children.Add(new EventStateConditionDataObject { StateCondition = state, EventType = eventType });
            }
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants; Single throws unless exactly one control has the name.
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static IEnumerable<UltraTreeNode> All(TreeNodesCollection nodes)
        {
            // Flattens the tree depth-first through every level, each node before its children.
            return nodes.SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
        }

        /// <summary>
        /// The config client's services the dialog reaches through the service provider: the event manager's device
        /// types, and permission services that restrict nothing (the logged-on user may change events).
        /// </summary>
        public class ConfigClientServices : IEventManager, IAreaService, IPermissionsService
        {
            /// <summary>
            /// Keyed by the DeviceType strings that AddEventType gives the event types.
            /// </summary>
            public IDictionary<string, DeviceTypeRecord> DeviceTypes { get; } = new Dictionary<string, DeviceTypeRecord>
            {
                { "Input", new DeviceTypeRecord(typeof(InputDataObject), "IdSystemCategory", "Input") },
                { "Relay", new DeviceTypeRecord(typeof(RelayDataObject), "IdSystemCategory", "Relay") },
            };

            /// <summary>
            /// The event manager knows no devices: GetDevice returns null and GetAllDevices an
            /// empty array.
            /// </summary>
            public IDevice GetDevice(Guid deviceId) { return null; }

            public IEnumerable<IDevice> GetAllDevices() { return new IDevice[0]; }

            public void SendSystemError(string text) { }

            public void SendSystemWarning(string text) { }

            public void SetArea(Control control, AreasEnum area) { }

            public AreasEnum GetArea(Control c) { return AreasEnum.None; }

            public event EventHandler<ControlEventArgs> ControlsAdded { add { } remove { } }

            public bool IsRestricted(AreasEnum area) { return false; }

            public void RestrictMenu(AreasEnum area, Menu menu) { }

            /// <summary>
            /// Only this overload wraps its argument; the other two return what they are given.
            /// </summary>
            public MenuProvider Decorate(AreasEnum area, MenuProvider menuProvider) { return new Wrapper { WrappedMenuProvider = menuProvider }; }

            public MenuProvider2 Decorate(AreasEnum area, MenuProvider2 menuProvider) { return menuProvider; }

            public IGridContextMenuBuilder Decorate(AreasEnum area, IGridContextMenuBuilder builder) { return builder; }

            /// <summary>
            /// Exposes the wrapped provider through IMenuProviderWrapper and forwards every Menu
            /// call to it.
            /// </summary>
            private class Wrapper : MenuProvider, IMenuProviderWrapper
            {
                public MenuProvider WrappedMenuProvider { get; set; }

                public Menu Menu(object tag) { return WrappedMenuProvider.Menu(tag); }
            }
        }
    }
}
