using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Ixdalin.Vms.Shared.WebServices.Contracts.IntrusionPanelScan
{
    /// <summary>
    /// The central server's intrusion panel scan (018's scanner): the configuration client (102) starts a scan of a
    /// panel, polls its state and reads what was found.
    /// </summary>
    [ServiceContract]
    public interface IIntrusionPanelScanService
    {
        /// <summary>Starts a scan; a refused one comes back Failed with its error (NoMoreScans, ConnectedUnderOtherCredentials).</summary>
        [OperationContract]
        IntrusionPanelScanState StartScan(string host, int port, string password);

        [OperationContract]
        IntrusionPanelScanState GetScanState(Guid scanId);

        [OperationContract]
        bool CancelScan(Guid scanId);

        /// <summary>The panel's type and its areas, points (keypads among them), outputs and doors; only once Succeeded.</summary>
        [OperationContract]
        IntrusionPanelScanResult GetScanResult(Guid scanId);
    }

    public enum IntrusionPanelScanStatus
    {
        Scheduled,
        Running,
        Canceled,
        Succeeded,
        Failed
    }

    public enum IntrusionPanelScanError
    {
        None,
        ConnectionError,
        ResponseError,
        AuthenticationError,
        NoMoreScans,
        ConnectedUnderOtherCredentials,
        OtherError
    }

    [DataContract]
    public class IntrusionPanelScanState
    {
        [DataMember]
        public Guid ScanId { get; set; }

        [DataMember]
        public IntrusionPanelScanStatus Status { get; set; }

        [DataMember]
        public IntrusionPanelScanError Error { get; set; }

        [DataMember]
        public string ErrorText { get; set; }
    }

    [DataContract]
    public class IntrusionPanelScanResult
    {
        [DataMember]
        public Guid PanelId { get; set; }

        [DataMember]
        public string PanelTypeName { get; set; }

        [DataMember]
        public IntrusionPanelEntityData[] Areas { get; set; }

        [DataMember]
        public IntrusionPanelEntityData[] Points { get; set; }

        [DataMember]
        public IntrusionPanelEntityData[] Outputs { get; set; }

        [DataMember]
        public IntrusionPanelEntityData[] Doors { get; set; }
    }

    /// <summary>An area, point, output or door of the panel; a point's parent is its area (a keypad's the panel).</summary>
    [DataContract]
    public class IntrusionPanelEntityData
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public Guid ParentId { get; set; }

        [DataMember]
        public int Number { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
