namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces
{
    /// <summary>
    /// The pop-up dialogs of the wizard's pages: a dialog is put back into its starting state before it is shown.
    /// Every caller names it from ConfigWizardApp.Interfaces.
    /// </summary>
    public static class PopUpDialogHelper
    {
        public static void TryReset(object dialog)
        {
            (dialog as IResetAvailable)?.Reset();
        }

        /// <summary>
        /// Shows the dialog on the provider (none: nothing is shown), then gives it the content (e.g. the task whose
        /// progress it shows).
        /// </summary>
        public static void ShowDialogWithContent(IPopUpDialogProvider provider, object dialog, object content)
        {
            if (provider == null)
            {
                return;
            }

            provider.ShowDialog(dialog);
            (dialog as IContentHolder)?.SetContent(content);
        }
    }
}
