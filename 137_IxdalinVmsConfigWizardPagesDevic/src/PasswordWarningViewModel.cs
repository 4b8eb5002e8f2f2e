using System;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ViewModelSupport;

namespace Ixdalin.Vms.ConfigWizard.Pages.DevicePasswords
{
    /// <summary>
    /// The warning the device passwords page shows when the default password is no longer enforced; accepting it
    /// closes it.
    /// </summary>
    public class PasswordWarningViewModel : IResetAvailable
    {
        public PasswordWarningViewModel()
        {
            AcceptCommand = new DelegateCommand(_ => Accepted?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler Accepted;

        public DelegateCommand AcceptCommand { get; }

        /// <summary>The warning holds no state to put back.</summary>
        public void Reset()
        {
        }
    }
}
