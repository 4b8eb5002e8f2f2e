/*
 * Runs the device permissions report from the reporting plug-in against a configuration the test
 * builds. RunReport writes a wiring file from the shipped Bootstrap entries named in WiredIds,
 * plus test entries for Permissions and GuiApplication. It fills a file configuration with one
 * user group, two cameras under a folder, a monitor wall and two decoder channels. ReportAccess
 * then routes repository access to that storage. The plug-in is loaded from a one-entry list and
 * its command executed. While the report window is open, an Application.Idle handler copies every
 * grid's rows as string arrays and closes the window. The tests pick tables from the returned list
 * by position.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using System.Xml.Linq;
using Infragistics.Win.UltraWinGrid;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.Authentication;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.Reporting
{
    /// <summary>
    /// The reporting extension (122) as P4 loads it: named in a plug-in list, loaded by the host's plug-in loader with
    /// P4's Bootstrap wiring (its user reporting data provider, 130's, and the login name), its device permissions
    /// command run through P4's command manager; the report window's grids are read.
    /// </summary>
    public class DevicePermissionsReportTests
    {
        /// <summary>
        /// Only these entries are copied from the shipped Bootstrap.xml; the rest of it is left out
        /// of the wiring.
        /// </summary>
        private static readonly string[] WiredIds = { "CommandMgr", "RrasConfigurationCommand", "LatestBroker", "CurrentBroker", "EventManager", "ServerInformationClient", "UserAuthenticationService",
            "UserReportingFilterProvider", "UserReportingDAOProvider", "UserReportingModelProvider", "UserReportingDataProvider" };

        /// <summary>The test's configuration as P4's repository access gives it; a report reads a broker of its own (CreateTemporaryLatest).</summary>
        private class ReportAccess : RealProxy
        {
            private readonly ObjectBroker broker;
            private readonly StorageManager storage;

            /// <summary>
            /// The interface type passed to the base makes the transparent proxy castable to
            /// IObjectRepositoryAccess, and every call on it lands in Invoke.
            /// </summary>
            public ReportAccess(ObjectBroker broker, StorageManager storage) : base(typeof(IObjectRepositoryAccess))
            {
                this.broker = broker;
                this.storage = storage;
            }

            /// <summary>
            /// CreateTemporaryLatest gets a new broker on the same storage, so the report reads the
            /// persisted data. Any other method whose return type the test's broker fits gets that
            /// broker. Everything else, including void methods, gets null.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var method = (MethodInfo)call.MethodBase;
                object result = method.Name == "CreateTemporaryLatest" ? new ObjectBroker(storage)
                    : method.ReturnType.IsInstanceOfType(broker) ? broker : null;
                // Returns no out arguments: a null array with a count of 0.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void The_device_permissions_report_lists_each_groups_nodes_with_its_access_and_camera_permissions()
        {
            List<string[]> rows = null;
            Sta.Run(() => rows = RunReport("DevicePermissionReports").First());
            // The folder row: group, node, parent node, then access.
            Assert.Equal(new[] { "Operators", "Building A", "Root", "True" }, rows[0]);
            // Gate: the group's directive for the camera (live only); Entrance: denied node, the group's default camera permission.
            Assert.Equal(new[] { "Operators", "Gate", "Building A", "True", "True" }.Concat(Enumerable.Repeat("False", 10)), rows.Single(r => r[1] == "Gate"));
            Assert.Equal(new[] { "Operators", "Entrance", "Building A", "False" }.Concat(Enumerable.Repeat("True", 11)), rows.Single(r => r[1] == "Entrance"));
            // Three rows: the folder, Gate and Entrance. Root shows up only as a parent, with no
            // row of its own.
            Assert.Equal(3, rows.Count);
        }

        [Fact]
        public void Decoder_channels_are_reported_by_monitor_group_and_the_unassigned_ones_under_one_group()
        {
            List<string[]> rows = null;
            // Index 3 is the fourth grid read, the table with the decoder channels.
            Sta.Run(() => rows = RunReport("DevicePermissionReports")[3]);
            // Monitor 1 sits on Wall and is authorized for the group, so it shows True. Monitor 2
            // is on no wall and not authorized, so it appears under the unassigned group with
            // False.
            Assert.Equal(new[] { new[] { "Operators", "Wall", "Monitor 1", "True" }, new[] { "Operators", "Unassigned decoder channels", "Monitor 2", "False" } }, rows);
        }

        private static List<List<string[]>> RunReport(string command)
        {
            string dir = Path.Combine(Path.GetTempPath(), "rep122_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs four levels from the binary directory to the shipped ConfigClient wiring, so
            // this depends on the build output layout.
            XDocument shipped = XDocument.Load(Path.Combine(bin, "..", "..", "..", "..", "340_ConfigClient", "Wiring", "ConfigClient", "Bootstrap.xml"));
            string wiring = Path.Combine(dir, "wiring.xml");
            new XDocument(new XElement("objects", shipped.Root.Elements("object").Where(o => WiredIds.Contains((string)o.Attribute("id"))),
                new XElement("object", new XAttribute("id", "Permissions"), new XAttribute("type", typeof(Ixdalin.Tests.ConfigClientExtensions.NoRestrictions).FullName + ", Ixdalin.Tests")),
                new XElement("object", new XAttribute("id", "GuiApplication"), new XAttribute("type", typeof(Ixdalin.Tests.OperatorClientPlugins.TestGuiApplication).FullName + ", Ixdalin.Tests")))).Save(wiring);
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });
            // Kept so finally can restore it, because the override replaces a static setting.
            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            var tables = new List<List<string[]>>();
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "elements.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    UserMaker.AddAnna(broker);
                    // Registers the packages in AnyEncoderDataObject's assembly before any of its
                    // device types is added.
                    TypeManager.RegisterPackages(typeof(AnyEncoderDataObject).Assembly);
                    broker.Transaction.Begin();
                    var group = new UserGroupDataObject();
                    Helper.InitUserGroup(broker, "Operators", group);
                    // The group is added under the first user group root in the broker.
                    broker[typeof(UserGroupRootDataObject)].GetFirst<UserGroupRootDataObject>().UserGroups.Add(group);
                    var encoder = new AnyEncoderDataObject { DisplayName = "Encoder" };
                    broker.Add(encoder);
                    var gate = new AnyCameraDataObject(encoder, "Gate") { VideoInputNumber = 1 };
                    var entrance = new AnyCameraDataObject(encoder, "Entrance") { VideoInputNumber = 2 };
                    broker.Add(gate);
                    broker.Add(entrance);
                    var root = new LogicalTreeNodeRoot { DisplayName = "Root" };
                    broker.Add(root);
                    var folder = new LogicalTreeNode { DisplayName = "Building A" };
                    broker.Add(folder);
                    root.Children.Add(folder);
                    folder.AddChild(gate);
                    // AddChild returns the node made for Entrance. Removing the group's
                    // authorization on that node gives Entrance its access False.
                    group.RemoveAuthorization(folder.AddChild(entrance));
                    // Only Live is set, which gives Gate its single True among the eleven camera
                    // columns, with the other ten False.
                    group.CameraPermissions.Add(new CameraDataDirectiveObject(false) { Target = gate, Live = true });
                    var wall = new AnalogMonitorGroupDataObject { DisplayName = "Wall" };
                    // A 1x1 layout gives the wall one cell, [0, 0], which Monitor 1 fills below.
                    wall.ChangeLayout(1, 1, false);
                    broker.Add(wall);
                    var monitor1 = new DecoderChannelDataObject { DisplayName = "Monitor 1" };
                    broker.Add(monitor1);
                    broker.Add(new DecoderChannelDataObject { DisplayName = "Monitor 2" });
                    wall[0, 0].DecoderChannel = monitor1;
                    group.AddAuthorization(monitor1);
                    // Persisted before the override, so a broker that CreateTemporaryLatest opens
                    // on the storage sees this data.
                    broker.Transaction.Persist();
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new ReportAccess(broker, storage).GetTransparentProxy());
                    try
                    {
                        string list = Path.Combine(dir, "ConfigClientPlugins.xml");
                        // A plug-in list naming only the reporting assembly, by full path.
                        File.WriteAllText(list, "<PlugIns><PlugIn Assembly=\"" + Path.Combine(bin, "Ixdalin.Vms.Config.Reporting.dll") + "\" /></PlugIns>");
                        var loader = new XmlBatchLoader();
                        loader.Load(list);
                        // Idle fires only while a message loop runs, so this handler runs while
                        // Execute is still showing the report. It returns until DlgReport is
                        // visible, then reads each grid once and closes the window.
                        EventHandler read = (s, e) =>
                        {
                            Form window = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "DlgReport");
                            if (window == null || !window.Visible) return;
                            foreach (UltraGrid grid in ControlTree.Descendants(window).OfType<UltraGrid>())
                            {
                                // OfType<string> drops cells that are not strings, so each row
                                // keeps only its string columns, in order.
                                tables.Add(((DataTable)grid.DataSource).Rows.Cast<DataRow>().Select(r => r.ItemArray.OfType<string>().ToArray()).ToList());
                            }
                            window.Close();
                        };
                        Application.Idle += read;
                        GuiHost.CommandMgr.Execute(command);
                        Application.Idle -= read;
                        loader.Unload();
                    }
                    finally
                    {
                        // Restored even if the report throws, so later tests get the original
                        // access.
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                    }
                }
            }
            Directory.Delete(dir, true);
            return tables;
        }
    }
}
