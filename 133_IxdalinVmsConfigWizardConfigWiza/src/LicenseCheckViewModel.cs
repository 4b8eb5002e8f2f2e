using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Ixdalin.Vms.ConfigWizard.ViewModelSupport;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp
{
    /// <summary>
    /// The result of the wizard's licence check as the pages show it: whether the licence is valid for the
    /// configuration, the features it grants and the features checked for a mismatch with it.
    /// </summary>
    public class LicenseCheckViewModel : INotifyPropertyChanged
    {
        private bool isLicenseValid;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsLicenseValid
        {
            get { return isLicenseValid; }
            private set { PropertyChanged.SetPropertyValue(value, () => IsLicenseValid, v => isLicenseValid = v); }
        }

        public ObservableCollection<LicenseFeatureItem> LicenseFeatures { get; } = new ObservableCollection<LicenseFeatureItem>();

        public ObservableCollection<LicenseFeatureItem> MismatchCheckFeatures { get; } = new ObservableCollection<LicenseFeatureItem>();

        /// <summary>Takes a check's result; the features checked for a mismatch are added afterwards.</summary>
        public void Init(bool licenseValid, IEnumerable<LicenseFeatureItem> licenseFeatures)
        {
            IsLicenseValid = licenseValid;
            LicenseFeatures.Clear();
            MismatchCheckFeatures.Clear();
            foreach (var feature in licenseFeatures ?? new LicenseFeatureItem[0])
            {
                LicenseFeatures.Add(feature);
            }
        }

        public void AddLicenseFeatureForMismatchCheck(LicenseFeatureItem feature)
        {
            MismatchCheckFeatures.Add(feature);
        }
    }
}
