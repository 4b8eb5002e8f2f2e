/*
 * Proxy settings that hold only a RemoteCertificateValidationCallback, which decides whether a
 * server's certificate is accepted.
 */
using System.Net.Security;
using Ixdalin.Vms.Shared.Subsystem.Contracts;

namespace Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts
{
    public class TrsProxySettings : IProxySettings
    {
        public RemoteCertificateValidationCallback ServerCertificateValidationCallback { get; set; }
    }
}
