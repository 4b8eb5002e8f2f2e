using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// Gives the context menu of a tree or list item (its tag); null when the item has none.
    /// </summary>
    public interface MenuProvider
    {
        Menu Menu(object tag);
    }

    /// <summary>
    /// A <see cref="MenuProvider"/> that is given the whole path of tags from the root down to the
    /// selected item (the selected item is the last element).
    /// </summary>
    public interface MenuProvider2 : MenuProvider
    {
        Menu Menu(object[] tagPath);
    }

    /// <summary>
    /// A menu provider that takes additional context from the provider that calls it; the caller
    /// sets Context before asking for the menu and clears it afterwards.
    /// </summary>
    public interface IMenuProviderContext
    {
        object Context { get; set; }
    }

    /// <summary>
    /// Gives the image shown for an item (its tag).
    /// </summary>
    public interface ImageProvider
    {
        Image Image(object tag);
    }

    /// <summary>
    /// Gives the text shown for an item (its tag).
    /// </summary>
    public interface CaptionProvider
    {
        string Caption(object tag);
    }

    /// <summary>
    /// Takes the text the user gave an item (its tag), e.g. after a rename in the tree.
    /// </summary>
    public interface CaptionConsumer
    {
        void Caption(object tag, string caption);
    }

    /// <summary>
    /// Takes the check state the user gave an item (its tag).
    /// </summary>
    public interface CheckStateConsumer
    {
        void CheckState(object tag, CheckState checkState);
    }

    /// <summary>
    /// Gives the check state shown for an item (its tag).
    /// </summary>
    public interface CheckStateProvider
    {
        CheckState CheckState(object tag);
    }

    /// <summary>
    /// Gives the children of an item (its tag) in the order they are shown.
    /// </summary>
    public interface ChildrenProvider
    {
        bool HasChildren(object parent);

        IEnumerable Children(object parent);

        int ChildrenCount(object parent);
    }

    /// <summary>
    /// Tells which items (tags) a tree shows.
    /// </summary>
    public interface VisibilityProvider
    {
        bool Visible(object tag);

        /// <summary>
        /// Tells whether the visibility of a parent's children may have changed since the last update.
        /// </summary>
        bool IsVisibilityOfChildrenChanged(object parent);
    }

    /// <summary>
    /// Tells whether the user may rename an item (its tag).
    /// </summary>
    public interface AllowLabelEditProvider
    {
        bool Allow(object tag);
    }

    /// <summary>
    /// How an item (tag) may be selected in a tree.
    /// </summary>
    public enum SelectType
    {
        None,
        Single,
        Multiple
    }

    /// <summary>
    /// Tells how an item (tag) may be selected; a node whose item gives <see cref="Toolkit.SelectType.None"/> is not
    /// selected.
    /// </summary>
    public interface SelectTypeProvider
    {
        SelectType SelectType(object tag);
    }

    /// <summary>
    /// Tells whether one item (tag) comes before another.
    /// </summary>
    public interface ComparisonProvider
    {
        bool Compare(object lhs, object rhs);
    }

    /// <summary>
    /// An image provider that tells when its images change, so that the shown images can be renewed.
    /// </summary>
    public interface INotifyImageProvider
    {
        event EventHandler<EventArgs> ImagesChanged;
    }
}

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// Tells whether a name the user typed for an item (its tag) in the tree is taken.
    /// </summary>
    public interface LabelEditValidationProvider
    {
        bool IsValid(object tag, string caption);
    }

    /// <summary>
    /// Which of the nodes an update adds are selected.
    /// </summary>
    public enum AutoSelectNewNodesMode
    {
        NewlyAdded,
        FirstNotVisibleOrNewlyAdded
    }
}
