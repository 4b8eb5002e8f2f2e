/*
 * Control factory that builds a new OptionalMapContentDisplay on each Create call and hands it the
 * central server manager and multisite status provider the factory was given; the context argument
 * is not used.
 */
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Frontend.OpClient.Communication;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapControllers
{

    internal class OptionalMapControlFactory : IControlFactory
    {
        private readonly ICentralServerManager centralServerManager;
        private readonly IMultisiteStatusProvider multisiteStatusProvider;

        public OptionalMapControlFactory(ICentralServerManager centralServerManager,IMultisiteStatusProvider multisiteStatusProvider)
        {
            this.centralServerManager = centralServerManager;
            this.multisiteStatusProvider = multisiteStatusProvider;
            
        }

        public Control Create(object context)
        {
            return new OptionalMapContentDisplay(centralServerManager,multisiteStatusProvider);
        }
    }
}
