namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces
{
    /// <summary>
    /// Shows a dialog object over the page (the view binds to it) and hides it again.
    /// </summary>
    public interface IPopUpDialogProvider
    {
        void ShowDialog(object parameter);

        void HideDialog();
    }
}
