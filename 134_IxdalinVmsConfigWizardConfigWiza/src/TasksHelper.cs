using System.Linq;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Vrm;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>What the wizard's tasks share about the configuration.</summary>
    public static class TasksHelper
    {
        /// <summary>The VRM's default pool: its first (lowest numbered) pool, as a new VRM has only pool 1.</summary>
        public static IVrmPool GetDefaultPool(IVrm vrm)
        {
            return vrm.Pools.OrderBy(pool => pool.Number).First();
        }
    }
}
