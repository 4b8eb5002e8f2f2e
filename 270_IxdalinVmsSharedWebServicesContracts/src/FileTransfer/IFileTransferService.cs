namespace Ixdalin.Vms.Shared.WebServices.Contracts.FileTransfer
{
    using System.ServiceModel;

    /// <summary>
    /// Hands a client the files of the central server it keeps a copy of (the configuration of the server).
    /// </summary>
    [ServiceContract]
    public interface IFileTransferService
    {
        /// <summary>The whole content of the named file of the server.</summary>
        [OperationContract]
        byte[] DownloadFile(string fileName);
    }
}
