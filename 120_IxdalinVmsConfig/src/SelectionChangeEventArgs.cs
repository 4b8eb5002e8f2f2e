using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// The event that notifies of a grid change.
    /// </summary>
    internal class SelectionChangeEventArgs : System.EventArgs
    {
        // The selection.
        private readonly CameraPageSelection selection;

        // The grid view.
        private readonly IGridView gridView;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionChangeEventArgs"/> class.
        /// </summary>
        /// <param name="selection">The selection.</param>
        /// <param name="gridView">The GridView.</param>
        public SelectionChangeEventArgs(CameraPageSelection selection, IGridView gridView)
        {
            // Both values are fixed at construction, so handlers see the selection and grid view
            // that raised the event.
            this.selection = selection;
            this.gridView = gridView;
        }

        /// <summary>
        /// Gets the selection.
        /// </summary>
        public CameraPageSelection Selection
        {
            get
            {
                return selection;
            }
        }

        /// <summary>
        /// Gets the grid view.
        /// </summary>
        public IGridView GridView
        {
            get
            {
                return gridView;
            }
        }
    }
}
