using Ixdalin.Controls.Toolkit;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Views
{
    /// <summary>
    /// Gap fill: a menu provider that wraps (decorates) another one.
    /// </summary>
    public interface IMenuProviderWrapper
    {
        MenuProvider WrappedMenuProvider { get; }
    }
}
