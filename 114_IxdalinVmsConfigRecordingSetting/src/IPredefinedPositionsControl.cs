using System;
using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.RecordingSettings
{
    /// <summary>
    /// Interface for the predefined positions control.
    /// </summary>
    public interface IPredefinedPositionsControl
    {
        /// <summary>
        /// Is raised when a position was updated.
        /// </summary>
        event EventHandler CellUpdatedEvent;

        /// <summary>
        /// Gets or sets the Selected position.
        /// </summary>
        IPredefinedPosition SelectedItem { get; set; }

        /// <summary>
        /// Get the collection of positions.
        /// </summary>
        IEnumerable<IPredefinedPosition> ItemCollection { get; }

        /// <summary>
        /// Initializes the <see cref="IPredefinedPositionsControl"/> with the model data.
        /// </summary>
        /// <param name="dataModel">A list of predefined positions to display.</param>
        void SetPredefinedPositions(PredefinedPositionListModel dataModel);

        /// <summary>
        /// Finish the current edit operation.
        /// </summary>
        void EndEditing();

        /// <summary>
        /// Set the grid into the edit mode and select the first cell.
        /// </summary>
        void EnterEditMode();
    }
}
