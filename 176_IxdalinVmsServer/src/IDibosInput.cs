namespace Ixdalin.Vms.Server
{
    using System;
    using Ixdalin.Vms.Core;

    /// <summary> DiBos input interface. </summary>
    public interface IDibosInput : IDibosDevice
    {
        #region Events

        /// <summary> This event is raised when the state of the input has changed. </summary>
        event Action<IDibosInput, InputState> InputStateChanged;

        /// <summary>
        /// Raised only for status notifications whose info also implements IInputInfo2.
        /// </summary>
        event Action<IDibosInput, LogContainer> MetaDataEvent;

        #endregion
    }
}
