namespace Ixdalin.Vms.Server
{
    using System;
    using Ixdalin.Vms.Core;

    /// <summary> DiBos relay interface. </summary>
    public interface IDibosRelay : IDibosDevice
    {
        #region Events

        /// <summary> This event is raised when the state of the relay has changed. </summary>
        event Action<IDibosRelay, RelayState> RelayStateChanged;

        #endregion

        #region Methods

        /// <summary> Opens the relay. </summary>
        void Open();

        /// <summary> Closes the relay. </summary>
        void Close();

        #endregion
    }
}
