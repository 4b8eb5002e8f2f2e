using System;
using System.IO;
using System.ServiceModel;
using Ixdalin.Vms.Shared.WebServices.Contracts.FileTransfer;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.FileTransferService
{
    /// <summary>
    /// Hands a client the server's configuration file, asked for by its name (the callers send the name of their
    /// copy's file); any other name is a fault, which the callers take as a failed transfer.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class FileTransferServiceImpl : IFileTransferService
    {
        public byte[] DownloadFile(string fileName)
        {
            string path = FileTransferServiceHost.ConfigurationFile;
            if (!string.Equals(fileName, Path.GetFileName(path), StringComparison.OrdinalIgnoreCase))
            {
                throw new FaultException("The server hands out its configuration file only, not " + fileName);
            }

            // The server keeps its configuration open, so the file is read alongside its writer.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var content = new MemoryStream())
            {
                stream.CopyTo(content);
                return content.ToArray();
            }
        }
    }
}
