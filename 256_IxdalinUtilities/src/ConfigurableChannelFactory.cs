using System.ServiceModel;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// Channel factory set up from the named client endpoint of the application's configuration
    /// file (system.serviceModel/client). Its endpoint (address, binding, behaviors) stays open to
    /// changes until the first channel is created, so callers can point it at another server.
    /// </summary>
    public class ConfigurableChannelFactory<T> : ChannelFactory<T>
    {
        public ConfigurableChannelFactory(string endpointConfigName)
            : base(endpointConfigName)
        {
        }
    }
}
