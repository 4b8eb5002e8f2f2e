using Ixdalin.HostApplication.GuiHost;

namespace Ixdalin.Vms.Config.UserAccessManagement.Common
{
    /// <summary>
    /// Base of the user access page's permission pages: an IxdalinControl, told of appearance changes like the others.
    /// </summary>
    internal class SpecialIxdalinControl : IxdalinControl
    {
    }
}
