/*
 * Drives the simulated keyboard's logical tree mode against a fixed in-memory tree. Tree answers
 * the mode's tree, action and multisite questions, and records in the static Shown the camera
 * whose action was performed. Wire pushes a context holding Tree, the display name service, the
 * action factory and the keyboard command. The tests run the command, read the PanelMock labels,
 * press soft keys, and check which camera was shown and when the panel hides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.Shared.StructuralTree;
using Ixdalin.Vms.Shared;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Keyboard;
using Ixdalin.Vms.Shared.Keyboard.Services;
using Xunit;

namespace Ixdalin.Tests.Keyboard
{
    public sealed class Node : INamedObject
    {
        /// <summary>
        /// The constructor adds the node to its parent's children, so creating the nodes builds the
        /// tree, and the creation order becomes the order of the children.
        /// </summary>
        public Node(string name, Node parent, bool folder) { DisplayName = name; Parent = parent; Folder = folder; parent?.Children.Add(this); }
        public string DisplayName { get; set; }
        public Node Parent { get; }
        public bool Folder { get; }
        public List<Node> Children { get; } = new List<Node>();
    }

    /// <summary>A logical tree (folders Lobby with Cam 1 and Cam 2, Garage with Cam 3) and the camera it last showed.</summary>
    public sealed class Tree : ILogicalTreeNodeAccessor, IActionProviderService, IMultisiteStatusProvider
    {
        /// <summary>
        /// Static, so the tests can read it without fetching the container's instance. It is never
        /// reset and keeps the last camera across tests.
        /// </summary>
        public static Node Shown;
        /// <summary>
        /// One root shared by every Tree instance; the static constructor fills it once per
        /// process.
        /// </summary>
        private static readonly Node root = new Node("Root", null, true);
        static Tree()
        {
            var lobby = new Node("Lobby", root, true);
            new Node("Cam 1", lobby, false);
            new Node("Cam 2", lobby, false);
            new Node("Cam 3", new Node("Garage", root, true), false);
        }

        public object Root { get; set; } = root;
        public bool CanHaveChildren(object node) => ((Node)node).Folder;
        public int GetChildrenCount(object node) => ((Node)node).Children.Count;
        public IEnumerable GetChildren(object node) => ((Node)node).Children;
        public object GetParent(object node) => ((Node)node).Parent;
        /// <summary>
        /// The root has no parent and is returned as its own only sibling.
        /// </summary>
        public IEnumerable GetSiblings(object node) => ((Node)node).Parent?.Children ?? new List<Node> { (Node)node };
        public object ResolveLinkedObject(object node) => node;
        /// <summary>
        /// Folders are ignored, so only a camera can become Shown.
        /// </summary>
        public void PerformAction(object forObject) { if (!((Node)forObject).Folder) Shown = (Node)forObject; }
        /// <summary>
        /// Multisite status never changes: subscriptions are discarded, and GetStatus returns null
        /// for any server.
        /// </summary>
        public event EventHandler<SiteStatusChangedEventArgs> SiteStatusChanged { add { } remove { } }
        public bool IsMultisiteEnabled { get; set; }
        public string GetStatus(int serverNumber) => null;
    }

    public class LogicalTreeKeyboardTests
    {
        private static void Wire()
        {
            var path = Path.Combine(Path.GetTempPath(), "keyboard-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(path, "<objects xmlns='http://www.springframework.net'>" +
                "<object id='Tree' type='Ixdalin.Tests.Keyboard.Tree, Ixdalin.Tests'/>" +
                "<object id='DisplayNames' type='Ixdalin.Vms.Shared.Infrastructure.Services.DisplayNameProviderService, Ixdalin.Vms.Shared.Infrastructure.Services'/>" +
                "<object id='Actions' type='Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.ModeImp.LogicalTreeModeActionProviderServiceFactory, Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode'><constructor-arg ref='Tree'/><constructor-arg ref='Tree'/></object>" +
                "<object id='LogicalTreeKeyboardCommand' type='Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.ClientTestPlugin.LogicalTreeKeyboardCommand, Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.ClientTestPlugin'>" +
                "<constructor-arg ref='Actions'/><constructor-arg ref='Tree'/><constructor-arg ref='DisplayNames'/><constructor-arg ref='Tree'/></object>" +
                "</objects>");
            // Each test calls this, so the command and its Tree come from a newly pushed context.
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + path });
        }

        [Fact]
        public void TheSimulatedKeyboardBrowsesTheLogicalTreeAndASoftKeyShowsTheCamera()
        {
            Wire();
            ServiceProvider.GetObject<ICommand>("LogicalTreeKeyboardCommand").Execute();
            var panel = Application.OpenForms.OfType<PanelMock>().Single();
            string Line(int i) => panel.Controls.OfType<Label>().ElementAt(i).Text;

            // The folders stand left (Lobby selected), Lobby's cameras right; left row 1 leads up a level ('<').
            Assert.Equal("          <| Cam 1     ", Line(4));
            Assert.StartsWith(">Lobby", Line(7));
            Assert.StartsWith(" Garage", Line(10));

            // Soft9 shows the highlighted camera, Cam 1 at first. After Soft4, the next Soft9
            // shows Cam 3, Garage's only camera.
            panel.Press(KeyboardKey.Soft9);
            Assert.Equal("Cam 1", Tree.Shown.DisplayName);

            panel.Press(KeyboardKey.Soft4);
            panel.Press(KeyboardKey.Soft9);
            Assert.Equal("Cam 3", Tree.Shown.DisplayName);

            // The first Soft2 leaves the folder level, after which row 1 starts with an 'x'; the
            // second Soft2 then hides the panel.
            panel.Press(KeyboardKey.Soft2);
            Assert.StartsWith("          x", Line(4));
            panel.Press(KeyboardKey.Soft2);
            Assert.False(panel.Visible);
        }

        [Fact]
        public void WithMultisiteOnAndNoSitesTheExitKeyQuits()
        {
            Wire();
            var tree = ServiceProvider.GetObject<Tree>("Tree");
            tree.IsMultisiteEnabled = true;
            // With multisite on and an empty root there are no sites to list, which is the case
            // under test.
            tree.Root = new Node("Root", null, true);

            ServiceProvider.GetObject<ICommand>("LogicalTreeKeyboardCommand").Execute();
            var panel = Application.OpenForms.OfType<PanelMock>().Single();
            try
            {
                panel.Press(KeyboardKey.Soft2);
                Assert.False(panel.Visible);
            }
            finally
            {
                panel.Close();
            }
        }
    }
}
