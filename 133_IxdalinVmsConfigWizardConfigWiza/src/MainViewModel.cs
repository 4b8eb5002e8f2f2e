using System;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp
{
    /// <summary>
    /// The data context of the wizard's main view: the page shown, the dialog shown over it and the exit of the
    /// wizard.
    /// </summary>
    public class MainViewModel : ICancelInformer, IPopUpDialogProvider
    {
        public event EventHandler Cancel;

        public PageDescriptor CurrentPage { get; set; }

        public object PopUpDialog { get; private set; }

        public void ShowDialog(object parameter)
        {
            PopUpDialog = parameter;
        }

        public void HideDialog()
        {
            PopUpDialog = null;
        }

        public void OnExitCommand()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }
    }
}
