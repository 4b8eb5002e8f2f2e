using System;
using System.Windows.Forms;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// Base of the context-menu providers: a <see cref="MenuProvider"/> with the helper that makes their menu items.
    /// </summary>
    public abstract class MenuProviderBase : MenuProvider
    {
        public abstract Menu Menu(object tag);

        /// <summary>
        /// Makes a menu item with the given text and merge order that runs the given action when clicked.
        /// </summary>
        public static MenuItem CreateMenuItem(string text, int mergeOrder, Action onClick = null)
        {
            var item = onClick == null ? new MenuItem(text) : new MenuItem(text, (sender, args) => onClick());
            item.MergeOrder = mergeOrder;
            return item;
        }
    }
}
