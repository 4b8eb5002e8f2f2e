/*
 * Creates a VrcClientWrapper for each camera address. All of them share the one
 * VrcCommandExecutorFactory built in the constructor, and the IP, port and timeout pass through
 * unchanged.
 */
using Ixdalin.Utilities;
namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.VrcClients
{   
    internal class VrcFactory : IVrcFactory
    {
		private readonly IVrcCommandExecutorFactory vrcCommandExecutorFactory;

        public VrcFactory()
        {
			vrcCommandExecutorFactory = new VrcCommandExecutorFactory();
		}

        public IVrcClient CreateVrcClient(string remoteIp, int port, int timeout)
        {
			return new VrcClientWrapper(remoteIp, port, timeout, vrcCommandExecutorFactory);
        }
    }
}
