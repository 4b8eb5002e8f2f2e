/*
 * The two commands only raise AddPackage and LoadBundleInfo; the owner of the page does the file
 * work and passes the task result back through SetContent. SetContent keeps the result as
 * ContentHolder and then either fills bundle counts into the current package view models or
 * rebuilds the list. FillPackages reads each licence category from a provider of
 * LicensesDataProviderFactory. The factory must therefore be set before Reset or an import result
 * arrives, or the list stays empty.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Ixdalin.Core.Remote;
using Ixdalin.Vms.Client.ConfigClient.LicenseManager;
using LicenseManagerCategory = Ixdalin.Vms.Client.ConfigClient.LicenseManager.LicenseCategory;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;
using Ixdalin.Vms.ConfigWizard.LicenseWizard.Pages.PackageSelection.LicenseCategory;
using Ixdalin.Vms.ConfigWizard.ViewModelSupport;
using log4net;

namespace Ixdalin.Vms.ConfigWizard.LicenseWizard.Pages.PackageSelection
{
    /// <summary>
    /// The package selection page of the licence wizard: the packages the licence source reports (base, optional,
    /// expansion), the commands that add a package or load a bundle info, and the result of the last import.
    /// </summary>
    public class PackageSelectionViewModel : IResetAvailable, IContentHolder, INotifyPropertyChanged
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(PackageSelectionViewModel));
        private object contentHolder;

        public PackageSelectionViewModel()
        {
            Packages = new ObservableCollection<SelectedLicenseViewModel>();
            // The command parameter is ignored; with no handler attached, the command does
            // nothing.
            AddPackageCommand = new DelegateCommand(p => AddPackage?.Invoke(this, EventArgs.Empty));
            LoadBundleInfoCommand = new DelegateCommand(p => LoadBundleInfo?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler AddPackage;

        public event EventHandler LoadBundleInfo;

        public event PropertyChangedEventHandler PropertyChanged;

        public DelegateCommand AddPackageCommand { get; private set; }

        public DelegateCommand LoadBundleInfoCommand { get; private set; }

        public ObservableCollection<SelectedLicenseViewModel> Packages { get; private set; }

        public ILicensesDataProviderFactory LicensesDataProviderFactory { get; set; }

        public object ContentHolder
        {
            get { return contentHolder; }
            set { PropertyChanged.SetPropertyValue(value, () => ContentHolder, p => contentHolder = p); }
        }

        public object GetContent()
        {
            return ContentHolder;
        }

        /// <summary>
        /// Shows a task's result: a loaded bundle info fills the packages' counts, an imported package reloads the
        /// packages from the licence source.
        /// </summary>
        public void SetContent(object content)
        {
            // Stored first, so any content becomes the page content, including a result of another
            // type or a failed one.
            ContentHolder = content;
            var bundleInfoResult = content as LicenseBundleInfoTaskResult;
            if (bundleInfoResult != null)
            {
                // A failed bundle info load leaves the current counts unchanged.
                if (bundleInfoResult.Succeeded)
                {
                    foreach (var package in Packages)
                    {
                        package.FillBundleInfo(bundleInfoResult.BundleInfo);
                    }
                }
            }
            else if (content is LicenseImportTaskResult)
            {
                // Rebuilding creates new view models, so bundle info filled into the old ones is
                // not carried over.
                FillPackages();
            }
        }

        public void Reset()
        {
            ContentHolder = null;
            FillPackages();
        }

        private void FillPackages()
        {
            // Cleared before the factory check, so a missing factory leaves an empty list rather
            // than stale packages.
            Packages.Clear();
            if (LicensesDataProviderFactory == null)
            {
                Logger.Warn("Licenses status data provider could not be 'null'! Could not obtain license packages!");
                return;
            }

            // These calls fix the list order: base packages first, then optional, then expansion.
            Fill(LicenseManagerCategory.Base, s => new BasePackageViewModel(s));
            Fill(LicenseManagerCategory.Optional, s => new OptionalPackageViewModel(s));
            Fill(LicenseManagerCategory.Expansion, s => new ExpansionPackageViewModel(s));
        }

        private void Fill(LicenseManagerCategory category, Func<LicenseStatus, SelectedLicenseViewModel> create)
        {
            // A provider is requested and its data read anew on every fill.
            foreach (var license in LicensesDataProviderFactory.GetProvider(category).GetData())
            {
                Packages.Add(create(license));
            }
        }
    }
}
