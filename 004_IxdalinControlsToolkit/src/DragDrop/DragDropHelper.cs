using System.Windows.Forms;

namespace Ixdalin.Controls.Toolkit.DragDrop
{
    /// <summary>
    /// Provides a generic drag n'drop helper for all kinds of controls.
    /// </summary>
    /// <typeparam name="TControl">The control type.</typeparam>
    /// <typeparam name="TItem">The type of data represented in the control.</typeparam>
    public abstract class DragDropHelper<TControl, TItem> where TItem : class where TControl : Control
    {
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="control">The control to which drag'n drop support should be added.</param>
        protected DragDropHelper(TControl control)
        {
            // The handlers are attached in the constructor, and this type never detaches them. For
            // drops to arrive, the control also needs AllowDrop enabled.
            Control = control;
            Control.MouseMove += OnMouseMove;
            Control.DragDrop += OnDragDrop;
            Control.DragOver += OnDragOver;
        }

        /// <summary>
        /// When implemented returns the currently selected item at the specified positon.
        /// </summary>
        /// <param name="point">The point where a position should be retrieved.</param>
        /// <returns>The selected item or <c>null</c> if no item is selected.</returns>
        protected abstract TItem GetSelectedItem(System.Drawing.Point point);

        /// <summary>
        /// Returns the control where drag'n drop support is added.
        /// </summary>
        public TControl Control { get; private set; }

        /// <summary>
        /// The callback that is used to create the data transferred during drag'n drop actions.
        /// </summary>
        public CreateDragDataDelegate CreateDragData { get; set; }

        /// <summary>
        /// The callback that is used to calculate the effects supported by the transferred data.
        /// </summary>
        public GetDragDataEffectsDelegate GetDragDataEffects { get; set; }

        /// <summary>
        /// The callback that is invoked to test if dragged items can be dropped in the control.
        /// </summary>
        public CanAcceptDragDataDelegate CanAcceptDragData { get; set; }

        /// <summary>
        /// The callback that is invoked to accept (consume) the dragged items.
        /// </summary>
        public AcceptDragDataDelegate AcceptDragData { get; set; }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // With no CreateDragData callback, the control never starts a drag.
            if (CreateDragData == null)
                return;

            if (e.Button == MouseButtons.Left)
            {
                // MouseMove uses client coordinates, while the drag events below carry screen
                // coordinates and must be converted.
                var selectedItem = GetSelectedItem(new System.Drawing.Point(e.X, e.Y));
                if (selectedItem != null)
                {
                    // When GetDragDataEffects is not set, the allowed effects default to Move,
                    // Copy and Scroll. DoDragDrop blocks until the drop finishes.
                    Control.DoDragDrop(CreateDragData(selectedItem), GetDragDataEffects != null ? GetDragDataEffects(selectedItem) : DragDropEffects.Move | DragDropEffects.Copy | DragDropEffects.Scroll);
                }
            }
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            // With no CanAcceptDragData callback, the effect is left untouched, so this control
            // may not accept drops.
            if (CanAcceptDragData == null)
                return;

            var selectedItem = GetSelectedItem(Control.PointToClient(new System.Drawing.Point(e.X, e.Y)));
            // selectedItem can be null when the pointer is over no item, and the callback must
            // handle that.
            e.Effect = CanAcceptDragData(selectedItem, e);
        }

        private void OnDragDrop(object sender, DragEventArgs e)
        {
            if (CanAcceptDragData == null || AcceptDragData == null)
                return;

            var selectedItem = GetSelectedItem(Control.PointToClient(new System.Drawing.Point(e.X, e.Y)));
            // The accept test is run again at drop time, so an item is accepted only if the check
            // still passes at the drop point.
            if (CanAcceptDragData(selectedItem, e) != DragDropEffects.None)
                AcceptDragData(selectedItem, e);
        }

        /// <summary>
        /// Callback delegate to create the data transferred during drag'n drop actions.
        /// </summary>
        /// <param name="selectedItem">The item being dragged.</param>
        /// <returns>The object containing the data transferred during drag'n drop actions.</returns>
        public delegate object CreateDragDataDelegate(TItem selectedItem);

        /// <summary>
        /// Callback delegate invoked to test if dragged items can be dropped in the control.
        /// </summary>
        /// <param name="selectedItem">The item being dragged.</param>
        /// <param name="args">The drag event arguments.</param>
        /// <returns><see cref="DragDropEffects.None"/>, <see cref="DragDropEffects.Move"/> etc.</returns>
        public delegate DragDropEffects CanAcceptDragDataDelegate(TItem selectedItem, DragEventArgs args);

        /// <summary>
        /// Callback delegate invoked to accept (consume) the dragged items.
        /// </summary>
        /// <param name="selectedItem">The item being dragged.</param>
        /// <param name="args">The drag event arguments.</param>
        public delegate void AcceptDragDataDelegate(TItem selectedItem, DragEventArgs args);

        /// <summary>
        /// Callback delegate to calculate the effects supported by the transferred data.
        /// </summary>
        /// <param name="selectedItem">The item being dragged.</param>
        /// <returns><see cref="DragDropEffects.None"/>, <see cref="DragDropEffects.Move"/> etc.</returns>
        public delegate DragDropEffects GetDragDataEffectsDelegate(TItem selectedItem);
    }
}
