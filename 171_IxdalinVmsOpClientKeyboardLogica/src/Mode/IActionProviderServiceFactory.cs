using Ixdalin.Vms.Shared;

namespace Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.Mode
{
    /// <summary>The actions of the logical-tree mode: what a double-pressed folder (left) or a pressed node (right) does.</summary>
    public interface IActionProviderServiceFactory
    {
        IActionProviderService LeftPanelActionProviderService { get; }

        IActionProviderService RightPanelActionProviderService { get; }
    }
}
