/*
 * Holds the two action providers that the mode constructor reads. The left one runs when a left
 * item is pressed again, and the right one when a right item is pressed. Both are stored as given,
 * and neither is checked for null here.
 */
using Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.Mode;
using Ixdalin.Vms.Shared;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.ModeImp
{
    class LogicalTreeModeActionProviderServiceFactory : IActionProviderServiceFactory
    {
        private IActionProviderService left;
        private IActionProviderService right;

        internal LogicalTreeModeActionProviderServiceFactory(IActionProviderService left, IActionProviderService right) {
            this.left = left;
            this.right = right;
        }
        IActionProviderService IActionProviderServiceFactory.LeftPanelActionProviderService {
            get { return left; }
        }

        IActionProviderService IActionProviderServiceFactory.RightPanelActionProviderService {
            get { return right; }
        }
    }
}
