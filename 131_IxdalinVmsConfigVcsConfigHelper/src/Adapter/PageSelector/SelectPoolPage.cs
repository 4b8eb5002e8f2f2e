/*
 * Page selector that switches the configuration control to the pool number given at construction.
 * It ignores the connection strings and returns false, so ShowPage starts no connecting timers.
 */
using Ixdalin.StoreManagerUI;
using Ixdalin.Vms.Config.VcsConfigHelper.Adapter.Interfaces.PageSelector;

namespace Ixdalin.Vms.Config.VcsConfigHelper.Adapter.PageSelector
{
    public class SelectPoolPage : IPageSelector
    {
        private IConfigControl configControl;
        private int pool;

        public SelectPoolPage(IConfigControl configControl, int pool)
        {
            this.configControl = configControl;
            this.pool = pool;
        }

        public bool SelectPage(string[] connectionStrings)
        {
            configControl.SelectPool(pool);
            return false;
        }
    }
}
