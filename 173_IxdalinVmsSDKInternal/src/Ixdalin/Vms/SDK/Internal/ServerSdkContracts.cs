namespace Ixdalin.Vms.SDK.Internal.ServerSdkContracts
{
    using System;

    /// <summary>
    /// Makes the server-side service a manager of the server API works through.
    /// </summary>
    public interface ISdkServiceFactory<out TSdkService>
    {
        TSdkService CreateSdkService();
    }

    /// <summary>
    /// A device of a server: the server's id and the device's id; empty when no device was found.
    /// </summary>
    [Serializable]
    public class BigId
    {
        public Guid ServerId { get; set; }

        public Guid DeviceId { get; set; }

        public bool IsEmpty
        {
            get { return this.DeviceId == Guid.Empty; }
        }
    }

    /// <summary>
    /// The time range of logbook entries to export.
    /// </summary>
    [Serializable]
    public class LogbookSearchParameters
    {
        public DateTime StartTimeUtc { get; set; }

        public DateTime EndTimeUtc { get; set; }
    }

    public interface ISystemInformationManagerSdkService
    {
        Guid GetServerId();
    }

    public interface ILogbookManagerSdkService
    {
        void Write(string message);

        void ExportLogbookEntriesToCsvFile(LogbookSearchParameters searchParams, string fileName);
    }

    public interface IVirtualInputManagerSdkService
    {
        BigId GetVirtualInputByNumber(int number);

        void SendVirtualInputData(BigId virtualInputId, long externalId, params string[] data);

        void SwitchVirtualInput(BigId virtualInputId, bool openInput);
    }

    public interface IRelayManagerSdkService
    {
    }
}

namespace Ixdalin.Vms.SDK.Internal.ManagersServer
{
    /// <summary>
    /// A manager of the server API that holds the receivers SDK code registered, and drops them all at once.
    /// </summary>
    public interface IReceiverController
    {
        void UnregisterAllReceivers();
    }
}
