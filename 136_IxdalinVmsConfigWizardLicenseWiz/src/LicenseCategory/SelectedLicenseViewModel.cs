using System.Collections.Generic;
using System.ComponentModel;
using Ixdalin.Core.Remote;
using Ixdalin.Vms.ConfigWizard.ViewModelSupport;

namespace Ixdalin.Vms.ConfigWizard.LicenseWizard.Pages.PackageSelection.LicenseCategory
{
    /// <summary>
    /// One licence package as the licence source reports it; its category says whether it is valid and what status
    /// it shows.
    /// </summary>
    public abstract class SelectedLicenseViewModel : INotifyPropertyChanged
    {
        private string multiplicityInput;

        protected SelectedLicenseViewModel(LicenseStatus licenseStatus)
        {
            LicenseStatus = licenseStatus;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public LicenseStatus LicenseStatus { get; private set; }

        public string ReadableName => LicenseStatus.Name;

        public string TypeNumber => LicenseStatus.TypeNumber;

        public abstract bool IsLicenseValid { get; }

        public abstract string Status { get; }

        public abstract int ValidationType { get; }

        public string MultiplicityInput
        {
            get { return multiplicityInput; }
            set { PropertyChanged.SetPropertyValue(value, () => MultiplicityInput, p => multiplicityInput = p); }
        }

        /// <summary>
        /// Takes this package's entry of a bundle info; a bundle without it leaves the package as it is.
        /// </summary>
        public void FillBundleInfo(IDictionary<string, long> bundleInfo)
        {
            long count;
            if (TypeNumber != null && bundleInfo.TryGetValue(TypeNumber, out count))
            {
                DoFillBundleInfo(new KeyValuePair<string, long>(TypeNumber, count));
            }
        }

        protected virtual void DoFillBundleInfo(KeyValuePair<string, long> bundleInfo)
        {
        }
    }
}
