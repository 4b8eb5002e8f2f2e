using System;
using System.ComponentModel;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ViewModelSupport;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.ConfigWizard.LicenseWizard.LicenseWizardApp
{
    /// <summary>
    /// The licence wizard shown as a dialog over the licence summary page: its pages (licence activation, package
    /// selection) show their dialogs on it; it ends with Activated when the user activates the licence (the licence
    /// status is read again from the licence source first), or with Cancel.
    /// </summary>
    public class LicenseWizardViewModel : IPopUpDialogProvider, INotifyPropertyChanged
    {
        private object popUpDialog;

        public LicenseWizardViewModel()
        {
            ActivateCommand = new DelegateCommand(_ => OnActivateCommand());
            CancelCommand = new DelegateCommand(_ => Raise(Cancel));
        }

        public event EventHandler Activated;

        public event EventHandler Cancel;

        public event PropertyChangedEventHandler PropertyChanged;

        public DelegateCommand ActivateCommand { get; private set; }

        public DelegateCommand CancelCommand { get; private set; }

        public object PopUpDialog
        {
            get { return popUpDialog; }
            set { PropertyChanged.SetPropertyValue(value, () => PopUpDialog, d => popUpDialog = d); }
        }

        public void ShowDialog(object parameter)
        {
            PopUpDialogHelper.TryReset(parameter);
            PopUpDialog = parameter;
        }

        public void HideDialog()
        {
            PopUpDialog = null;
        }

        private void OnActivateCommand()
        {
            LicenseController.Instance.RefreshLicenseStatus();
            Raise(Activated);
        }

        private void Raise(EventHandler handler)
        {
            handler?.Invoke(this, EventArgs.Empty);
        }
    }
}
