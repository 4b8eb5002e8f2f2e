/*
 * A scrolling list that shows a fixed number of items through a column drawing context, starting
 * at a row offset. It keeps the index of the first visible item and the selected item. Scrolling
 * redraws the window and moves the selection highlight with it. A draw-mode provider picks normal
 * or inverse text per item. One provider inverts nodes that can have children, and the default
 * always draws normally.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.Drawing;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Keyboard.DisplayGraphic;

namespace Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.UIControl
{
    class ListItemDrawModeProvider<T> : IListItemDrawModeProvider<T>
    {
        private Frontend.Shared.StructuralTree.ITreeNodeAccessor na;
        internal ListItemDrawModeProvider(Frontend.Shared.StructuralTree.ITreeNodeAccessor nodeAccessor) {
            if (null == nodeAccessor) {
                throw new ArgumentNullException("nodeAccessor");
            }
            na = nodeAccessor;
        }
        DrawingMode IListItemDrawModeProvider<T>.GetMode(T node) {
            // Leaves are drawn normally, and nodes that can have children in inverse.
            return (false == na.CanHaveChildren(node)) ? DrawingMode.NORMAL : DrawingMode.INVERSE;
        }
    }

    class DefaultListItemDrawModeProvider<T> : IListItemDrawModeProvider<T>
    {
        DrawingMode IListItemDrawModeProvider<T>.GetMode(T node) {
            return DrawingMode.NORMAL;
        }
    }

    class ScrollableList<T> : IScrollableList<T>, IDrawable
    {
        private IList<T> items;
        private T selectedItem;
        /// <summary>
        /// The index of the first visible item. Scrolling keeps it between 0 and items.Count -
        /// visibleSize.
        /// </summary>
        private int topIndex;
        private readonly int visibleSize;
        private readonly int offset;
        private readonly ISoftKeyPanelColumnDrawingContext drawingContext;
        private readonly IDisplayNameProviderService nodeTextProvider;
        private IListItemDrawModeProvider<T> drawModeProvider;

        internal ScrollableList(int rowOffset, int numberOfVisibleLines, ISoftKeyPanelColumnDrawingContext drawingContext, IDisplayNameProviderService nodeTextProvider) : this(rowOffset, numberOfVisibleLines, drawingContext, nodeTextProvider, new DefaultListItemDrawModeProvider<T>()) {

        }

        internal ScrollableList(int rowOffset, int numberOfVisibleLines, ISoftKeyPanelColumnDrawingContext drawingContext, IDisplayNameProviderService nodeTextProvider, IListItemDrawModeProvider<T> drawModeProvider) {
            items = new List<T>();
            topIndex = 0;
            offset = rowOffset;
            visibleSize = numberOfVisibleLines;
            this.drawingContext = drawingContext;
            this.nodeTextProvider = nodeTextProvider;
            this.drawModeProvider = drawModeProvider;
        }

        bool IScrollableList<T>.CanScrollUp() {
            return topIndex > 0;
        }

        bool  IScrollableList<T>.CanScrollDown() {
	        // With 10 items and 4 visible, topIndex can go down to 6, showing items 6–9.
	        return (topIndex + visibleSize) < items.Count;
        }

        void IScrollableList<T>.ScrollUp() {
            if (((IScrollableList<T>)this).CanScrollUp()) {
                --topIndex;
                // Redraws the window and moves or clears the selection
                // highlight to follow the selected item.
                RedrawFollowingSelection();
            }
        }

        void IScrollableList<T>.ScrollDown() {
        if (((IScrollableList<T>)this).CanScrollDown()) {
           ++topIndex;
           RedrawFollowingSelection();
        }
            
        }

        /// <summary>
        /// Resets the scroll position and clears the selection without drawing. The caller must
        /// call Redraw afterwards.
        /// </summary>
        void IScrollableList<T>.SetItems(IEnumerable<T> items) {
            topIndex = 0;
            this.items.Clear();
            foreach (T item in items) {
                this.items.Add(item);
            }
            selectedItem = default(T);
        }

        /// <summary>
        /// Returns false, drawing nothing, when the index is past the end or the item is already
        /// selected. Otherwise it highlights display row indexInVisibleArea + offset.
        /// </summary>
        bool IScrollableList<T>.SelectItem(int indexInVisibleArea) {
            bool result = false;
            int index = topIndex + indexInVisibleArea;
            if (index < items.Count && 
                !items[index].Equals(selectedItem)) {
                selectedItem = items[index];
                drawingContext.DrawSelection(indexInVisibleArea + offset);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Example with 10 items and 4 visible: index 2 gives top 0 and target 2. Index 7 leaves 3
        /// ≤ 4 items, so top 6 and target 1. Index 5 leaves 5 &gt; 4, so top 5 and target 0. With
        /// no more items than visible rows, the first branch always applies.
        /// </summary>
        void IScrollableList<T>.SelectItemSmart(T item) {
            int itemIndex = items.IndexOf(item);
            int targetIndex;
            if (itemIndex < visibleSize) {
                topIndex = 0;
                targetIndex = itemIndex;
            }
            else if (items.Count - itemIndex <= visibleSize) {
                topIndex = items.Count - visibleSize;
                targetIndex = itemIndex - topIndex;
            }
            else {
                topIndex = itemIndex;
                targetIndex = 0;
            }
            ((IScrollableList<T>)this).SelectItem(targetIndex);
        }

        T IScrollableList<T>.Selected {
            get { return selectedItem; }
        }

        ISoftKeyPanelColumnDrawingContext IScrollableList<T>.DrawingContext {
            get { return drawingContext; }
        }

        /// <summary>
        /// Example: top 6 with viewport index 4 gives absolute 10. That is past 10 items, so the
        /// result is default(T).
        /// </summary>
        T IScrollableList<T>.GetItemByViewPortIndex(int indexInVisibleList) {
            int absoluteIndex = topIndex + indexInVisibleList;
            if (absoluteIndex >= items.Count) {
                return default(T);
            }
            return items[absoluteIndex];
        }

        private bool IsItemVisible(T item) {
            int itemIndex = items.IndexOf(item);
            int visibleItemIndex = itemIndex - topIndex;
            // An item is visible when its offset from topIndex lies in 0..visibleSize-1. An item
            // not in the list gives IndexOf -1 and counts as visible only when topIndex is 0.
            return !(visibleItemIndex < 0 || visibleItemIndex > visibleSize - 1);
        }

        /// <summary>
        /// Redraws the window, then puts the highlight at the selected item's new row or clears it
        /// when the item has scrolled out. With no selection, the highlight is left untouched.
        /// </summary>
        private void RedrawFollowingSelection() {
            ((IDrawable)this).Redraw();
            if (selectedItem != null) {
                if (IsItemVisible(selectedItem)) {
                    drawingContext.DrawSelection(items.IndexOf(selectedItem) - topIndex + offset);
                }
                else {
                    drawingContext.ClearSelection();
                }            
            }
        }

        /// <summary>
        /// Rows past the end get an empty string, which SplitText pads to three blank lines.
        /// </summary>
        private string GetItemText(int idx) {
            if (idx >= items.Count) {
                return String.Empty;
            }
            return nodeTextProvider.GetDisplayName(items[idx]);
        }

        void IDrawable.Redraw() {
            for (int i = 0; i < visibleSize; i++) {
                int index = i + topIndex;
                // Empty rows, and items whose display name is empty, are drawn as normal text
                // without asking the draw-mode provider.
                if (String.IsNullOrEmpty(GetItemText(index))) {
                    drawingContext.DrawText(i + offset, GetItemText(index));
                }
                else {
                    DrawingMode mode = drawModeProvider.GetMode(items[index]);
                    if (mode == DrawingMode.NORMAL) {
                        drawingContext.DrawText(i + offset, GetItemText(index));
                    }
                    if (DrawingMode.INVERSE == mode) {
                        drawingContext.DrawTextInverse(i + offset, GetItemText(index));
                    }
                }

            }
        }
    }
}
