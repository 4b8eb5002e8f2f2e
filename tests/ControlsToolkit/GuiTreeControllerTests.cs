/*
 * Checks that an UltraTreeController builds its nodes from the providers it is given, and that
 * Update brings those nodes back in line after the providers' data changes. Items serves children,
 * captions and ordering from one dictionary keyed by parent, so editing that dictionary is all a
 * test needs to do to change the tree.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Win.UltraWinTree;
using Ixdalin.Controls.Toolkit;
using Xunit;

namespace Ixdalin.Tests.ControlsToolkit
{
    public class GuiTreeControllerTests
    {
        /// <summary>
        /// Children is implemented explicitly because the public dictionary field has the same
        /// name.
        /// </summary>
        private class Items : ChildrenProvider, CaptionProvider, ComparisonProvider
        {
            public readonly Dictionary<string, List<string>> Children = new Dictionary<string, List<string>>();

            /// <summary>
            /// A key with an empty list still counts as having children, with a count of 0.
            /// </summary>
            public bool HasChildren(object parent) { return Children.ContainsKey((string)parent); }
            IEnumerable ChildrenProvider.Children(object parent) { return Children[(string)parent]; }
            public int ChildrenCount(object parent) { return Children[(string)parent].Count; }
            public string Caption(object tag) { return "<" + tag + ">"; }
            /// <summary>
            /// Acts as a less-than: it returns true when lhs sorts before rhs ordinally, which puts
            /// a before b.
            /// </summary>
            public bool Compare(object lhs, object rhs) { return string.CompareOrdinal((string)lhs, (string)rhs) < 0; }
        }

        [Fact]
        public void UpdateBringsTheNodesInLineWithTheProviders()
        {
            var items = new Items();
            items.Children["root"] = new List<string> { "b", "a" };
            items.Children["a"] = new List<string> { "a1" };
            var controller = new UltraTreeController(new UltraTree())
            {
                ChildrenProvider = items, CaptionProvider = items, ComparisonProvider = items
            };
            controller.AddRoot("root");
            UltraTreeNode root = controller.UltraTree.Nodes[0];
            // The root's children were given as b then a. Compare sorts them, and Caption wraps
            // each tag in angle brackets.
            Assert.Equal(new[] { "<a>", "<b>" }, root.Nodes.Select(n => n.Text));
            Assert.Equal("a1", root.Nodes[0].Nodes[0].Tag);

            items.Children["root"] = new List<string> { "c", "a" };
            items.Children["a"] = new List<string>();
            // Update must drop b, add c, keep a and remove a's child a1.
            controller.Update();

            Assert.Equal(new object[] { "a", "c" }, root.Nodes.Select(n => n.Tag));
            Assert.Empty(root.Nodes[0].Nodes);
            Assert.Null(controller.FindNode("b"));
            Assert.Equal("c", controller.SelectSingleNode("c").Tag);
        }
    }
}
