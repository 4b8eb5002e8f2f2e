using System;
using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.RecordingSettings
{
    /// <summary>
    /// Interface for the aux commands control.
    /// </summary>
    public interface IAuxCommandsControl
    {
        /// <summary>
        /// Is raised when an aux command was updated.
        /// </summary>
        event EventHandler CellUpdatedEvent;

        /// <summary>
        /// Gets or sets the selected aux command.
        /// </summary>
        IAuxCommand SelectedItem { get; set; }

        /// <summary>
        /// Get the collection of aux commands.
        /// </summary>
        IEnumerable<IAuxCommand> ItemCollection { get; }

        /// <summary>
        /// Initializes the <see cref="IAuxCommandsControl"/> with the model data.
        /// </summary>
        /// <param name="dataModel">A list of aux commands to display.</param>
        void SetAuxCommands(AuxCommandListModel dataModel);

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
