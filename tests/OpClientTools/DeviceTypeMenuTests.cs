/*
 * Checks that the device-type menu manager merges the menus of every provider registered for the
 * tag's type or one of its base types into a single menu. The test creates the non-public manager
 * type through reflection and sets its non-public MenuProviders list directly, so no wiring is
 * needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Client.OpClient.DeviceTypeContextMenuMgr;
using Xunit;

namespace Ixdalin.Tests.OpClientTools
{
    public class DeviceTypeMenuTests
    {
        /// <summary>
        /// Each provider yields one item whose text is its own text plus the tag, carrying the
        /// given merge order.
        /// </summary>
        private sealed class OneItem : MenuProviderBase
        {
            private readonly string text;
            private readonly int order;

            public OneItem(string text, int order) { this.text = text; this.order = order; }

            public override Menu Menu(object tag) => new ContextMenu(new[] { CreateMenuItem(text + " " + tag, order) });
        }

        [Fact]
        public void ProvidersOfATypeAndItsBaseTypesMakeOneMenuWithoutSeparators()
        {
            var type = typeof(IDeviceTypeMenuProviderMgr).Assembly.GetType("Ixdalin.Vms.Client.OpClient.DeviceTypeContextMenuMgr.DeviceTypeMenuProviderMgr");
            var manager = (IDeviceTypeMenuProviderMgr)Activator.CreateInstance(type, true);
            // For the tag "relay" the object and string entries apply; int is not a base type of
            // string, so "Count" must not appear.
            type.GetProperty("MenuProviders", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(manager, new[]
                {
                    new KeyValuePair<Type, object>(typeof(object), new OneItem("Properties", 10)),
                    new KeyValuePair<Type, object>(typeof(string), new OneItem("Switch", -5)),
                    new KeyValuePair<Type, object>(typeof(int), new OneItem("Count", 0)),
                });

            var menu = manager.CurrentMenuProvider.Menu("relay");

            // Sorting by MergeOrder puts -5 ("Switch") before 10 ("Properties"); the exact
            // two-element array also shows that no separator items were added.
            Assert.Equal(new[] { "Switch relay", "Properties relay" },
                menu.MenuItems.Cast<MenuItem>().OrderBy(i => i.MergeOrder).Select(i => i.Text).ToArray());
        }
    }
}
