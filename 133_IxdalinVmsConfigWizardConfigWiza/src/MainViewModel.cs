using System;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp
{
    /// <summary>
    /// The data context of the wizard's main view: the page shown and the exit of the wizard.
    /// </summary>
    public class MainViewModel : ICancelInformer
    {
        public event EventHandler Cancel;

        public PageDescriptor CurrentPage { get; set; }

        public void OnExitCommand()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }
    }
}
