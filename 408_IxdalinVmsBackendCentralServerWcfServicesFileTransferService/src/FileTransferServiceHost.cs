using System.Configuration;
using System.IO;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.FileTransferService
{
    /// <summary>
    /// Hosts the file transfer service (its endpoint in 213's app.config) on the server's own folder, the folder of
    /// its configuration ("Database", as the object repository opens it).
    /// </summary>
    public class FileTransferServiceHost : StartAwareServiceHostMgr<FileTransferServiceImpl>
    {
        internal static string Folder { get; private set; }

        public FileTransferServiceHost()
        {
            Folder = Path.GetDirectoryName(Path.GetFullPath(ConfigurationManager.AppSettings["Database"] ?? "elements.gartevo"));
        }
    }
}
