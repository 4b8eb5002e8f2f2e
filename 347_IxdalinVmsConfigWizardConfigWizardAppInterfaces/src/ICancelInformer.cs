using System;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces
{
    /// <summary>
    /// Tells when the user cancels the wizard.
    /// </summary>
    public interface ICancelInformer
    {
        event EventHandler Cancel;
    }
}
