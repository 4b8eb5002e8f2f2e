namespace Ixdalin.Vms.Shared.WebServices.Contracts.Shared
{
    using System;
    using System.ServiceModel;

    /// <summary>
    /// Every service also answers with the version of its own contract, so a client can tell
    /// whether the server serves what it expects.
    /// </summary>
    [ServiceContract]
    public interface IVersion
    {
        [OperationContract]
        Version GetVersion();
    }
}
