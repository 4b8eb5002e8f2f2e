using System.IO;
using System.ServiceModel;
using Ixdalin.Vms.Shared.WebServices.Contracts.FileTransfer;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.FileTransferService
{
    /// <summary>
    /// Hands out a file of the server's folder by its plain name (the callers send the name of their copy's file); a
    /// name with a directory part or a missing file is a fault, which the callers take as a failed transfer.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class FileTransferServiceImpl : IFileTransferService
    {
        public byte[] DownloadFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || fileName.IndexOfAny(new[] { '/', '\\', ':' }) >= 0 || fileName == "..")
            {
                throw new FaultException("Only a file of the server's folder can be transferred: " + fileName);
            }

            string path = Path.Combine(FileTransferServiceHost.Folder, fileName);
            if (!File.Exists(path))
            {
                throw new FaultException("The server holds no file " + fileName);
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
