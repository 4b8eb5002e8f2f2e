namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.ServiceModel;
    using System.Threading;
    using Ixdalin.HostApplication.Api.Support;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using log4net;

    /// <summary>
    /// Brings the client's copy of a server's configuration (its elements file) up to date from the server's file
    /// transfer service. Where the server can't hand it over, the result says whether an earlier copy is there.
    /// </summary>
    public class ElementsHelper
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ElementsHelper));
        private readonly FileTransferClientService fileTransferClientService;

        public ElementsHelper(FileTransferClientService fileTransferClientService)
        {
            this.fileTransferClientService = fileTransferClientService;
        }

        public event EventHandler<ProgressEventArgs> IncrementProgress;

        /// <summary>Keeps an encrypted copy (machine key) of the configuration file beside it ("&lt;file&gt;.dpk").</summary>
        public static void EncryptElements(string elementFile)
        {
            // Machine scope with no extra entropy: the copy can be decrypted only on this machine.
            File.WriteAllBytes(elementFile + ".dpk", ProtectedData.Protect(File.ReadAllBytes(elementFile), null, DataProtectionScope.LocalMachine));
        }

        /// <summary>Removes the backup copies of the configuration file ("&lt;file&gt;*.bak").</summary>
        public static void DeleteBackups(string elementFile)
        {
            // Searches only the file's own folder; for "elements.xml" the pattern
            // "elements.xml*.bak" also matches "elements.xml.1.bak".
            foreach (var backup in Directory.GetFiles(Path.GetDirectoryName(elementFile), Path.GetFileName(elementFile) + "*.bak"))
            {
                File.Delete(backup);
            }
        }

        public CentralServerSyncResult SyncElements(string configFileFullPath, string rootFolderPath, ICentralServerProxyInfo serverProxyInfo, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                var content = fileTransferClientService.DownloadFile(Path.GetFileName(configFileFullPath));
                // A cancel during the download stops here, before the disk is touched;
                // OperationCanceledException passes the catch filter and reaches the caller.
                cancellationToken.ThrowIfCancellationRequested();
                Directory.CreateDirectory(Path.GetDirectoryName(configFileFullPath));
                var newFile = configFileFullPath + ".new";
                File.WriteAllBytes(newFile, content);
                if (File.Exists(configFileFullPath))
                {
                    // File.Move throws when the target exists, so the old copy is removed first.
                    File.Delete(configFileFullPath);
                }

                File.Move(newFile, configFileFullPath);
                // Reported as 100 in a single step, after the file is in place.
                IncrementProgress?.Invoke(this, new ProgressEventArgs(serverProxyInfo.ServerName, 100));
                return CentralServerSyncResult.Successful;
            }
            catch (Exception e) when (e is CommunicationException || e is TimeoutException || e is IOException)
            {
                Logger.WarnFormat("Server {0}: the configuration could not be fetched: {1}", serverProxyInfo.ServerName, e.Message);
                // The old copy survives every failure before the delete, so this mostly reports
                // FailedAndLocalDatabaseExists after an earlier successful sync.
                return File.Exists(configFileFullPath)
                    ? CentralServerSyncResult.FailedAndLocalDatabaseExists
                    : CentralServerSyncResult.FailedAndNoLocalDatabaseExists;
            }
        }
    }
}
