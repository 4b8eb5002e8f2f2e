/*
 * Backs the license summary page. Its commands raise ShowLicenseWizard and AddLicense for a host
 * to handle, and it rebuilds ActivePackages from one license data provider per category. Task
 * results arrive as untyped tags through ReloadLicense and UpdateClassicalLicenseWizard.
 * ReloadLicense refreshes the license check view model and then calls Reset, which queues the
 * rebuild on the application dispatcher. LicensesDataProviderFactory must be set before that
 * rebuild runs, or no packages appear.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using Ixdalin.Core.Remote;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;
using Ixdalin.Vms.ConfigWizard.LicenseWizard.Pages.PackageSelection.LicenseCategory;
using Ixdalin.Vms.ConfigWizard.ViewModelSupport;
using Ixdalin.Vms.Client.ConfigClient.LicenseManager;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Common.Licensing;
using log4net;

namespace Ixdalin.Vms.ConfigWizard.Pages.LicenseSummary
{
    /// <summary>
    /// Represents the view-model of the <see cref="LicenseSummaryPage"/>.
    /// </summary>
    public class LicenseSummaryViewModel : ILicenseAware, IResetAvailable, INotifyPropertyChanged
    {
        private bool showClassicalLicenseWizard;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(LicenseSummaryViewModel));

        /// <summary>
        /// Occurs when showing the license wizard is requested.
        /// </summary>
        public event EventHandler ShowLicenseWizard;

        /// <summary>
        /// Occurs when a license should be added.
        /// </summary>
        public event EventHandler AddLicense;

        /// <summary>
        /// A command that shows the license wizard.
        /// </summary>
        public DelegateCommand ShowLicenseWizardCommand { get; private set; }

        /// <summary>
        /// A command that adds license to the system.
        /// </summary>
        public DelegateCommand AddLicenseCommand { get; private set; }

        /// <summary>
        /// Gets the <see cref="LicenseCheckViewModel"/>.
        /// </summary>
        public LicenseCheckViewModel LicenseCheckViewModel { get; private set; }

        /// <summary>
        /// Gets the <see cref="ActivePackages"/>.
        /// </summary>
        public ObservableCollection<SelectedLicenseViewModel> ActivePackages { get; private set; }

        /// <summary>
        /// Assigned from outside. While it is null, a reset only clears ActivePackages and logs a
        /// warning.
        /// </summary>
        public ILicensesDataProviderFactory LicensesDataProviderFactory { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show classical license wizard.
        /// </summary>
        public bool ShowClassicalLicenseWizard
        {
            get { return showClassicalLicenseWizard; }
            // Passes the PropertyChanged delegate to PropertyChangedExtensions so bound views can
            // be notified; the last lambda writes the backing field.
            set { PropertyChangedExtensions.SetPropertyValue(PropertyChanged, value, () => ShowClassicalLicenseWizard, p => showClassicalLicenseWizard = p); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseSummaryViewModel"/> class.
        /// </summary>
        /// <param name="licenseCheckViewModel">The license check view model.</param>
        public LicenseSummaryViewModel(LicenseCheckViewModel licenseCheckViewModel)
        {
            LicenseCheckViewModel = licenseCheckViewModel;
            ShowLicenseWizardCommand = new DelegateCommand(p => OnShowLicenseWizardCommand());
            AddLicenseCommand = new DelegateCommand(p => OnAddLicenseCommand());
            // Created once here and only cleared and refilled afterwards, so bindings to this
            // instance stay valid.
            ActivePackages = new ObservableCollection<SelectedLicenseViewModel>();
        }

        private void OnShowLicenseWizardCommand()
        {
            // Copying the delegate to a local means a subscriber that detaches between the null
            // check and the call cannot cause a null invocation.
            var handler = ShowLicenseWizard;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void OnAddLicenseCommand()
        {
            // Same local-copy pattern as the wizard command.
            var handler = AddLicense;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Runs on the dispatcher through Reset. Clearing first makes every reset produce a fresh
        /// list instead of appending duplicates.
        /// </summary>
        private void ResetImpl()
        {
            ActivePackages.Clear();
            FillPackages();
        }

        private void FillPackages()
        {
            // Without a factory, the list stays empty after the Clear in ResetImpl.
            if (LicensesDataProviderFactory == null)
            {
                Logger.Warn("Licenses status data provider could not be 'null'! Could not obtain license packages!");
                return;
            }

            // The call order fixes the display order: base, then optional, then expansion
            // packages.
            FillCertainPackagesCategory<BasePackageViewModel>(ActivePackages, LicenseCategory.Base);
            FillCertainPackagesCategory<OptionalPackageViewModel>(ActivePackages, LicenseCategory.Optional);
            FillCertainPackagesCategory<ExpansionPackageViewModel>(ActivePackages, LicenseCategory.Expansion);
        }

        private void FillCertainPackagesCategory<T>(ICollection<SelectedLicenseViewModel> source, LicenseCategory licenseCategory)
            where T : SelectedLicenseViewModel
        {
            IEnumerable<LicenseStatus> licenses = LicensesDataProviderFactory.GetProvider(licenseCategory).GetData();
            foreach (var license in licenses)
            {
                // Activator looks for a constructor of T that takes the single LicenseStatus
                // argument; if T has none, this call throws.
                var viewModel = Activator.CreateInstance(typeof(T), new object[] { license }) as SelectedLicenseViewModel;
                // Entries with a null or empty Status are skipped. For example, three optional
                // licenses where one has an empty status yield two entries.
                if (viewModel != null && !string.IsNullOrEmpty(viewModel.Status))
                {
                    source.Add(viewModel);
                }
            }
        }

        /// <summary>
        /// Tags that are not a LicenseDataSourceTaskResult leave the flag unchanged. Otherwise the
        /// flag is true only when the data source is LicenseDataSource.License.
        /// </summary>
        public void UpdateClassicalLicenseWizard(object tag)
        {
            var licenseDataSourceTaskResult = tag as LicenseDataSourceTaskResult;
            if (licenseDataSourceTaskResult == null)
            {
                return;
            }
            ShowClassicalLicenseWizard = licenseDataSourceTaskResult.LicenseDataSource == LicenseDataSource.License;
        }

        /// <summary>
        /// Tags of any other type are ignored. Init receives the success flag and features before
        /// the missing features are added for mismatch checking, so those additions build on the
        /// fresh state.
        /// </summary>
        public void ReloadLicense(object tag)
        {
            var licenseCheckTaskResult = tag as LicenseCheckTaskResult;
            if (licenseCheckTaskResult == null)
            {
                return;
            }
            LicenseCheckViewModel.Init(licenseCheckTaskResult.Succeeded, licenseCheckTaskResult.LicenseFeatures);
            foreach (var item in licenseCheckTaskResult.MissingLicenseFeatures)
            {
                LicenseCheckViewModel.AddLicenseFeatureForMismatchCheck(item);
            }
            // If license is changed, update pages
            Reset();
        }

        /// <summary>
        /// BeginInvoke returns at once, so ActivePackages is unchanged when Reset returns; the
        /// rebuild runs later at background priority. Application.Current must exist when this is
        /// called.
        /// </summary>
        public void Reset()
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(ResetImpl));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
