/*
 * Drives a two-column browser for the logical tree. The left column lists the container nodes at
 * the current level, meaning siblings that can have children. The right column lists the children
 * of the chosen node. OnKeyPress dispatches each key through a 7 x 2 handler table: rows 0 and 6
 * scroll, left row 1 exits or goes up a level, and the other rows select items. Initialize picks
 * the starting level and draws separators. UpdatePanel is the shared step that refills both lists,
 * reports the selection to selectionConsumer and redraws the scroll glyphs.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.Drawing;
using Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.UIControl;
using Ixdalin.Vms.Shared;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Keyboard;
using Ixdalin.Vms.Shared.Keyboard.DisplayGraphic;
using Ixdalin.Vms.Shared.Keyboard.Services;
using Ixdalin.Vms.Frontend.OpClient.Communication;

using Ixdalin.Vms.Frontend.Shared.StructuralTree;


namespace Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.ModeImp
{
    class TreePanelController : IScrollListKeyEventConsumer
    {
        /// <summary>
        /// These also serve as the column index of the handler table, since LogicalTreeKeyboardMode
        /// passes them as args.column. They must stay 0 and 1. The left one relies on the default
        /// value 0.
        /// </summary>
        internal static int LeftColumnIndexInGlobalDC;
        internal static int RightColumnIndexInGlobalDC = 1;

        private IQuitReceiver quitReceiver;
        private IActionProviderService rightListItemSelectActionProvider;
        private IActionProviderService leftListItemSelectActionProvider;
        private ISelectionNodeFeedbackConsumer selectionConsumer;
        private IAlphaNumericDisplayDrawingContext drawingContext;
        private ILogicalTreeNodeAccessor nodeAccessor;
        private IDisplayNameProviderService nodeTextProvider;
        private IMultisiteStatusProvider multisiteStatusProvider;

        private IScrollableList<Object> leftList;
        private IScrollableList<Object> rightList;

        /// <summary>
        /// The left column shows 4 items on rows 2–5, below the exit/up key on row 1. The right
        /// column shows 5 items on rows 1–5. Rows 0 and 6 of both columns hold the scroll keys.
        /// </summary>
        private const int NumberOfNetCellsInTheLeftColumn = 4;
        private const int NumberOfNetCellsInTheRightColumn = 5;
        private const int OffsetNetCellsInLeftColumn = 2;
        private const int OffsetNetCellsInRightColumn = 1;
        private const int TotalRows = 7;
        private const int TotalColumns = 2;
        private const int RowOfTheScrollUp = 0;
        private const int RowOfTheScrollDown = 6;
        private const int RowOfTheExitOrUpInLeftList = 1;

        private delegate void OnKeyPressActionHandler(ScrollListKeyPressEventArgs args);
        /// <summary>
        /// Indexed [key row, column]. Its layout must match the row constants above.
        /// </summary>
        private OnKeyPressActionHandler[,] trampoline;


        internal TreePanelController(
            IActionProviderService lap, 
            IActionProviderService rap, 
            ISelectionNodeFeedbackConsumer snfc,
            IQuitReceiver qr,
            IAlphaNumericDisplayDrawingContext dc,
            ILogicalTreeNodeAccessor na, 
            IDisplayNameProviderService ntp,
            IMultisiteStatusProvider multisiteStatusProvider
            ) {
            leftListItemSelectActionProvider = lap;
            rightListItemSelectActionProvider = rap;
            selectionConsumer = snfc;
            quitReceiver = qr;
            drawingContext = dc;
            nodeAccessor = na;
            nodeTextProvider = ntp;
            this.multisiteStatusProvider = multisiteStatusProvider;

            ISoftKeyPanelColumnDrawingContext lc = DoMakeColumnDC(drawingContext, LeftColumnIndexInGlobalDC);
            ISoftKeyPanelColumnDrawingContext rc = DoMakeColumnDC(drawingContext, RightColumnIndexInGlobalDC);
            var ldmp = new ListItemDrawModeProvider<Object>(na);
            leftList = new ScrollableList<Object>(OffsetNetCellsInLeftColumn, NumberOfNetCellsInTheLeftColumn, lc, ntp);
            // Only the right list gets a draw-mode provider, which draws nodes that can have
            // children in inverse.
            rightList = new ScrollableList<Object>(OffsetNetCellsInRightColumn, NumberOfNetCellsInTheRightColumn, rc, ntp, ldmp);

            trampoline = new OnKeyPressActionHandler[TotalRows, TotalColumns]
            {
                { OnLeftUp    , OnRightUp },
                { OnExitOrUp  , OnRightItem},
                { OnLeftItem  , OnRightItem},
                { OnLeftItem  , OnRightItem},
                { OnLeftItem  , OnRightItem},
                { OnLeftItem  , OnRightItem},
                { OnLeftDown  , OnRightDown}
            };
        }

        #region Interface methods implementation

        /// <summary>
        /// With multisite enabled and more than one root child, the panel starts at the first
        /// container child of the root. With exactly one root child, it descends one more level to
        /// that folder's first child when the folder's children are all containers. Otherwise it
        /// starts at the folder itself. With zero root children no panel is filled. Without
        /// multisite, it starts one level below the root only when the root's children are all
        /// containers.
        /// </summary>
        internal void Initialize() {
            drawingContext.Clear();
            var glyphRightColumn = GlyphType.LIST_HAS_NO_CHILD_CONTAINER_NODE;
            object root = nodeAccessor.Root;
            int rootChildCount = nodeAccessor.GetChildrenCount(root);
            if (multisiteStatusProvider.IsMultisiteEnabled) {
                if (rootChildCount> 1) {
                    UpdatePanel(GetFirstLevelFolderNode());
                }
                else if (rootChildCount == 1 ){
                    var firstLevelFolderNode = GetFirstLevelFolderNode();
                    if (HasKids(firstLevelFolderNode) && !HasChildrenLeafs(firstLevelFolderNode)) {
                        var itemEnumerator = nodeAccessor.GetChildren(firstLevelFolderNode).GetEnumerator();
                        if (itemEnumerator.MoveNext()) {
                            object child = itemEnumerator.Current;
                            glyphRightColumn = GlyphType.LIST_HAS_CHILD_CONTAINER_NODE;
                            UpdatePanel(child);
                        }
                    }
                    else {
                        UpdatePanel(firstLevelFolderNode);
                    }
                }
            }
            else {
                // check only the immediate children of the root node
                if (HasKids(nodeAccessor.Root) && !HasChildrenLeafs(nodeAccessor.Root)) {
                    glyphRightColumn = GlyphType.LIST_HAS_CHILD_CONTAINER_NODE;
                    UpdatePanel(GetFirstLevelFolderNode());
                }
                else {
                    UpdatePanel(nodeAccessor.Root);
                }
            }
            // Left row 1 shows LIST_HAS_CHILD_CONTAINER_NODE only when the start was moved down a
            // level.
            leftList.DrawingContext.DrawGlyph(RowOfTheExitOrUpInLeftList, glyphRightColumn);
            drawingContext.DrawColumnSeparator((int) Column.LEFT);
            drawingContext.DrawRowSeparator(OffsetNetCellsInLeftColumn, (int)Column.LEFT, OffsetNetCellsInLeftColumn - 1, VerticalAlign.ALIGN_BOTTOM);
            drawingContext.DrawRowSeparator(NumberOfNetCellsInTheRightColumn, (int)Column.LEFT, OffsetNetCellsInRightColumn - OffsetNetCellsInRightColumn, VerticalAlign.ALIGN_BOTTOM);
         
            drawingContext.DrawRowSeparator(18, (int)Column.LEFT, OffsetNetCellsInRightColumn, VerticalAlign.ALIGN_TOP);
        }

        /// <summary>
        /// Returns the first root child that can have children, or null if there is none, including
        /// when the root has no children.
        /// </summary>
        private object GetFirstLevelFolderNode() {
            foreach (object child in nodeAccessor.GetChildren(nodeAccessor.Root)) {
                if (nodeAccessor.CanHaveChildren(child)) {
                    return child;
                }
            }
            return null;
        }
        
        /// <summary>
        /// True as soon as one child is a leaf. A node with no children gives false.
        /// </summary>
        private bool HasChildrenLeafs(object node) {
            foreach (object child in nodeAccessor.GetChildren(node)) {
                if (!nodeAccessor.CanHaveChildren(child)) {
                    return true;
                }
            }
            return false;
        }

        private bool HasKids(object node) {
            var enumerator = nodeAccessor.GetChildren(node).GetEnumerator();
            return enumerator.MoveNext();
        }
        /// <summary>
        /// True when the node is the root or, with multisite enabled, a direct child of the root.
        /// Going up from such a node quits the mode instead.
        /// </summary>
        private bool ShowExitButton(Object newNode) {
            if (newNode.Equals(nodeAccessor.Root)) {
                return true;
            }
            if (multisiteStatusProvider.IsMultisiteEnabled) {
                
                System.Collections.IEnumerator children = nodeAccessor.GetChildren(nodeAccessor.Root).GetEnumerator();
                while (children.MoveNext()) {
                    if (children.Current != null && children.Current.Equals(newNode)) {
                        return true;
                    }
                }
            }

            return false;
        }

        void IScrollListKeyEventConsumer.OnKeyPress(ScrollListKeyPressEventArgs args) {
            if (null == args) {
                throw new ArgumentNullException("args");
            }
            if (args.row >= 0 && args.row < TotalRows &&
                args.column >= 0 && args.column < TotalColumns) {
                // Example: right key row 1 arrives as row 1, column 1, and runs OnRightItem. Any
                // index outside 7 x 2 throws with both values in the message.
                trampoline[args.row, args.column](args);
                return;
            }
            throw new IndexOutOfRangeException(
                String.Format(
                "Invalid row or column index. Expected number of rows / columns are {0} and {1}, but was {2} and {3}",
            TotalRows, TotalColumns, args.row, args.column));           
        }

        #endregion

        #region For OnKeyPress

        /// <summary>
        /// Nothing happens at the top. After a scroll, the glyphs switch to the invalid variants
        /// when an end is reached.
        /// </summary>
        private void OnLeftUp(ScrollListKeyPressEventArgs args) {
            if (leftList.CanScrollUp()) {
                leftList.ScrollUp();
                UpdateScrollGlyphs(leftList);
            }
        }

        private void OnExitOrUp(ScrollListKeyPressEventArgs args) {
            // leftList.Selected is null before any left item is chosen; there is no level to go up
            // to then, so the key quits.
            if (leftList.Selected == null || ShowExitButton(leftList.Selected)) {
                quitReceiver.Quit();
            }
            else {
                // Going up makes the parent the new level. Its container siblings fill the left
                // list with it selected, and its children fill the right list.
                var newNode = nodeAccessor.GetParent(leftList.Selected);
                UpdatePanel(newNode);
                if (ShowExitButton(newNode)) {
                    // Once back at the top level, the exit/up glyph returns to
                    // LIST_HAS_NO_CHILD_CONTAINER_NODE.
                    leftList.DrawingContext.DrawGlyph(RowOfTheExitOrUpInLeftList, GlyphType.LIST_HAS_NO_CHILD_CONTAINER_NODE);
                }
            }
        }
        
        private void OnLeftItem(ScrollListKeyPressEventArgs args) {
            Object oldSelection = leftList.Selected;
            // Converts the key row to a viewport index: row 2 gives 0 and row 5 gives 3. The
            // consumer is told only when the selection actually changes.
            if (leftList.SelectItem(args.row - OffsetNetCellsInLeftColumn)) {
                selectionConsumer.OnNodeSelected(leftList.Selected);
            }
            Object selected = leftList.Selected;
            Object linkedObject = nodeAccessor.ResolveLinkedObject(selected);
            // When the selection is the same before and after the press, the left action runs on
            // the resolved linked object. The right column is refilled in either case.
            HandleDoubleLeftItemSelection(oldSelection, selected, linkedObject, leftListItemSelectActionProvider);
            UpdateRightColumn(leftList.Selected);
        }


        private static void HandleDoubleLeftItemSelection(Object selectedBefore, Object selectedAfter, Object linkedObject, IActionProviderService actionProvider) {
       
            // All four conditions are needed; a first selection or an unresolved link performs no
            // action.
            if (selectedBefore != null 
                && selectedAfter != null 
                && selectedBefore.Equals(selectedAfter)
                && linkedObject != null) {
                actionProvider.PerformAction(linkedObject);
            }
        }

        private void OnLeftDown(ScrollListKeyPressEventArgs args) {
            if (leftList.CanScrollDown()) {
                leftList.ScrollDown();
                UpdateScrollGlyphs(leftList);
            }
        }

        private void OnRightUp(ScrollListKeyPressEventArgs args) {
            if (rightList.CanScrollUp()) {
                rightList.ScrollUp();
                UpdateScrollGlyphs(rightList);
            }
        }

        private void OnRightItem(ScrollListKeyPressEventArgs args) {
            // Row 1 gives viewport index 0 and row 5 gives 4. An empty slot returns null and the
            // key does nothing.
            Object o = rightList.GetItemByViewPortIndex(args.row - OffsetNetCellsInRightColumn);
            if (o != null) {             
                    Object linkedObject =nodeAccessor.ResolveLinkedObject(o);
                    // The right action runs for every item pressed. Container items also become
                    // the new level, moving into the left column.
                    rightListItemSelectActionProvider.PerformAction(linkedObject);
                    if (nodeAccessor.CanHaveChildren(o)) {
                        UpdatePanel(o);
                    }            
            }
        }

        private void OnRightDown(ScrollListKeyPressEventArgs args) {
            if (rightList.CanScrollDown()) {
                rightList.ScrollDown();
                UpdateScrollGlyphs(rightList);
            }
        }

        #endregion For OnKeyPress

        #region <Auxiliary methods>

        private static ISoftKeyPanelColumnDrawingContext DoMakeColumnDC(IAlphaNumericDisplayDrawingContext dc, int columnIndexInGlobalDC) {
            return new SoftKeyPanelColumnDrawingContext(dc, columnIndexInGlobalDC);
        }

        /// <summary>
        /// Row 0 holds the up glyph and row 6 the down glyph. Each uses its invalid variant when
        /// that direction cannot scroll.
        /// </summary>
        private static void UpdateScrollGlyphs(IScrollableList<Object> list) {
            list.DrawingContext.DrawGlyph(RowOfTheScrollUp, list.CanScrollUp() ? GlyphType.SCROLL_UP : GlyphType.SCROLL_UP_INVALID);
            list.DrawingContext.DrawGlyph(RowOfTheScrollDown, 
                list.CanScrollDown() ? GlyphType.SCROLL_DOWN : GlyphType.SCROLL_DOWN_INVALID);
        }

        private void UpdatePanel(Object newNode) {
            System.Collections.IEnumerable siblings = nodeAccessor.GetSiblings(newNode);
            IList<Object> items = new List<Object>();
            foreach (Object item in siblings) {
               if (nodeAccessor.CanHaveChildren(item)) {
                   items.Add(item);
               }
            }
            // This runs before SetItems because SetItems resets Selected; the test must see the
            // selection from the previous level.
            if (leftList.Selected != null && ShowExitButton(leftList.Selected)) {
                leftList.DrawingContext.DrawGlyph(RowOfTheExitOrUpInLeftList, GlyphType.LIST_HAS_CHILD_CONTAINER_NODE);
            }
            leftList.SetItems(items);
            // Scrolls the new node into view and highlights it. Redraw follows because
            // SelectItemSmart does not draw the item texts.
            leftList.SelectItemSmart(newNode);
            selectionConsumer.OnNodeSelected(leftList.Selected);
            leftList.Redraw();
            UpdateScrollGlyphs(leftList);
            UpdateRightColumn(newNode);
        }
        private void UpdateRightColumn(Object parentNode) {
            System.Collections.IEnumerable enumerable = nodeAccessor.GetChildren(parentNode);
            rightList.SetItems(Adapt(enumerable));
            rightList.Redraw();
            UpdateScrollGlyphs(rightList);
        }

        /// <summary>
        /// Wraps the non-generic sequence lazily. SetItems enumerates it at once, copying the
        /// children into the list.
        /// </summary>
        private static IEnumerable<Object> Adapt(System.Collections.IEnumerable from) {
            foreach (Object item in from) {
                yield return item;
            }
        }

        #endregion <Auxiliary methods>
    }
}
