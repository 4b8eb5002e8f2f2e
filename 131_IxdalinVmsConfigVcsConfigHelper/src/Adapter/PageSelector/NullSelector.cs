/*
 * Page selector that does nothing and returns false, so ShowPage starts no connecting timers.
 */
using Ixdalin.Vms.Config.VcsConfigHelper.Adapter.Interfaces.PageSelector;

namespace Ixdalin.Vms.Config.VcsConfigHelper.Adapter.PageSelector
{
    internal class NullSelector : IPageSelector
    {
        public bool SelectPage(string[] connectionStrings)
        {
            return false;
        }
    }
}
