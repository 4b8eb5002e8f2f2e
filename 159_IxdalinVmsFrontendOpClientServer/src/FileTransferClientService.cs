namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using Ixdalin.Vms.Shared.Communication.Client;
    using Ixdalin.Vms.Shared.WebServices.Contracts.FileTransfer;

    /// <summary>
    /// The file transfer service of one server: fetches the files the client keeps a copy of.
    /// </summary>
    public sealed class FileTransferClientService : SingleSiteClient<IFileTransferService, IFileTransferService>, IDisposable
    {
        public FileTransferClientService(ICentralServerProxyInfo parent, IClient<IFileTransferService> client)
            : base(parent, client)
        {
        }

        public string ServerName => Parent.ServerName;

        public byte[] DownloadFile(string fileName)
        {
            return Client.Session.CallOperation(service => service.DownloadFile(fileName));
        }
    }
}
