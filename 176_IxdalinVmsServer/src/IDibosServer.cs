namespace Ixdalin.Vms.Server
{
    using System;
    using Ixdalin.Vms.Core;

    /// <summary> Interface of a DiBos. </summary>
    public interface IDibosServer : IDibosDevice
    {
        #region Events

        /// <summary> This event is raised when the state of the DiBos has changed. </summary>
        event Action<IDibosServer, ConnectionState> ConnectionStateEvent;

        /// <summary> Receives Dibos Reset events. </summary>
        event Action<IDibosServer> ServerResetEvent;

        /// <summary> Receives Disk Failed events. </summary>
        event Action<IDibosServer, string> DiskFailedEvent;

        #endregion
    }
}
