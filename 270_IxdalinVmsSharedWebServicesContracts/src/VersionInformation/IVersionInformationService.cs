namespace Ixdalin.Vms.Shared.WebServices.Contracts.VersionInformation
{
    using System;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    /// <summary>
    /// Tells clients the server's build version and which service versions it serves.
    /// </summary>
    [ServiceContract]
    public interface IVersionInformationService
    {
        [OperationContract]
        Version GetServerVersion();

        [OperationContract]
        ServiceDescription[] GetAvailableServices();
    }

    [DataContract]
    public class ServiceDescription
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Version[] AvailableVersions { get; set; }
    }
}
