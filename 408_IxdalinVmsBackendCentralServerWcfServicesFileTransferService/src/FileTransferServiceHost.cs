using System.Configuration;
using System.IO;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.FileTransferService
{
    /// <summary>
    /// Hosts the file transfer service (its endpoint in 213's app.config) on the server's configuration file
    /// ("Database", as the object repository opens it).
    /// </summary>
    public class FileTransferServiceHost : StartAwareServiceHostMgr<FileTransferServiceImpl>
    {
        internal static string ConfigurationFile { get; private set; }

        public FileTransferServiceHost()
        {
            ConfigurationFile = Path.GetFullPath(ConfigurationManager.AppSettings["Database"] ?? "elements.gartevo");
        }
    }
}
