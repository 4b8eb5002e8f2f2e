using System;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp
{
    /// <summary>
    /// The data context of the wizard's main view: the page shown, the dialog shown over it and the exit of the
    /// wizard; whether the licence check found the licence valid (the wizard then saves and activates).
    /// </summary>
    public class MainViewModel : ICancelInformer, IPopUpDialogProvider, ILicenseAware
    {
        public event EventHandler Cancel;

        /// <summary>Raised when the configuration has been saved (the finish page then offers its backup copy).</summary>
        public event EventHandler DataAvailable;

        public bool IsLicenseValid { get; private set; }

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

        public void ReloadLicense(object tag)
        {
            var licenseCheckTaskResult = tag as LicenseCheckTaskResult;
            if (licenseCheckTaskResult != null)
            {
                IsLicenseValid = licenseCheckTaskResult.Succeeded;
            }
        }

        public void OnExitCommand()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }
    }
}
