using System.IO;
using System.ServiceModel;
using System.Threading;
using Ixdalin.Vms.Shared.WebServices.Contracts.FileTransfer;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.FileTransferService
{
    /// <summary>
    /// Hands a client the server's configuration file; the callers send the name of their copy's file (the operator
    /// client's "OperatorClient.Elements.gartevo", the wizard's backup copy under the name its user chose).
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class FileTransferServiceImpl : IFileTransferService
    {
        private const string BackupFileAccessSemaphore = @"Global\LockBackupFileAccessSema";

        public byte[] DownloadFile(string fileName)
        {
            string path = FileTransferServiceHost.ConfigurationFile;
            // The server holds its configuration open for itself alone; the repository copies it to "<file>.bak"
            // under the backup semaphore, and that copy, made now, is handed out.
            ObjectRepositoryAccess.ObjectRepositoryAccessImpl.BackupAndEncryptDatabase();
            using (var backupFileAccess = Semaphore.OpenExisting(BackupFileAccessSemaphore))
            {
                backupFileAccess.WaitOne();
                try
                {
                    return File.ReadAllBytes(path + ".bak");
                }
                finally
                {
                    backupFileAccess.Release();
                }
            }
        }
    }
}
