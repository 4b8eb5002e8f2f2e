using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;

namespace Ixdalin.Vms.ConfigWizard.ViewModelSupport
{
    /// <summary>
    /// The pop-up dialogs of the wizard's pages: a dialog is put back into its starting state before it is shown.
    /// </summary>
    public static class PopUpDialogHelper
    {
        public static void TryReset(object dialog)
        {
            (dialog as IResetAvailable)?.Reset();
        }
    }
}
