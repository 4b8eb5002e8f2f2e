using System;
using Ixdalin.Vms.ConfigWizard.ViewModelSupport;

namespace Ixdalin.Vms.ConfigWizard.LicenseWizard.LicenseWizardApp
{
    /// <summary>
    /// The add-licence dialog: closing it raises Closed, after which the licence is checked again.
    /// </summary>
    public class LicenseViewModel
    {
        public LicenseViewModel()
        {
            CloseCommand = new DelegateCommand(_ => Closed?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler Closed;

        public DelegateCommand CloseCommand { get; private set; }
    }
}
