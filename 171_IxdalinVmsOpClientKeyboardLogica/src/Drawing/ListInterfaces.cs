using System.Collections.Generic;
using Ixdalin.Vms.Shared.Keyboard.DisplayGraphic;

namespace Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.Drawing
{
    /// <summary>Draws itself (again) onto its drawing context.</summary>
    internal interface IDrawable
    {
        void Redraw();
    }

    internal enum DrawingMode
    {
        NORMAL,
        INVERSE,
    }

    /// <summary>Tells how a list item is drawn.</summary>
    internal interface IListItemDrawModeProvider<T>
    {
        DrawingMode GetMode(T node);
    }

    /// <summary>A list shown in a window of soft-key rows of one display column, with a selected item.</summary>
    internal interface IScrollableList<T> : IDrawable
    {
        bool CanScrollUp();
        bool CanScrollDown();
        void ScrollUp();
        void ScrollDown();
        void SetItems(IEnumerable<T> items);
        /// <summary>Selects the item in the given row of the window; false if that is no item or already selected.</summary>
        bool SelectItem(int indexInVisibleArea);
        /// <summary>Scrolls the item into the window and selects it.</summary>
        void SelectItemSmart(T item);
        T Selected { get; }
        ISoftKeyPanelColumnDrawingContext DrawingContext { get; }
        T GetItemByViewPortIndex(int indexInVisibleList);
    }
}
