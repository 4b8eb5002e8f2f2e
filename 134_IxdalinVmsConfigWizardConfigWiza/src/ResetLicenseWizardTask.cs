using System.Collections.Generic;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Puts the licence wizard's pages back into their starting state before the licence wizard is shown.
    /// </summary>
    public class ResetLicenseWizardTask : ExecutableTask
    {
        private readonly List<IResetAvailable> licenseWizardPages;

        public ResetLicenseWizardTask(IEnumerable<IResetAvailable> licenseWizardPages)
        {
            this.licenseWizardPages = new List<IResetAvailable>(licenseWizardPages);
        }

        protected override void RunImpl()
        {
            foreach (var page in licenseWizardPages)
            {
                page.Reset();
            }

            RaiseDone(true);
        }
    }
}
