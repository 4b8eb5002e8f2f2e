using System.Collections.Generic;
using System.Linq;

namespace Ixdalin.Vms.Core
{
    /// <summary>The licence features the Config Wizard's licence check lists.</summary>
    public enum LicenseFeatureType
    {
        NotSet,
        EncoderChannel,
        Dvr,
        CustomerName,
        CustomerIdentificationNumber,
    }

    /// <summary>One licence feature and the value the licence grants it (null: none).</summary>
    public class LicenseFeatureItem
    {
        public LicenseFeatureItem(LicenseFeatureType featureType, string value)
        {
            FeatureType = featureType;
            Value = value;
        }

        public LicenseFeatureType FeatureType { get; private set; }

        public string Value { get; private set; }
    }

    /// <summary>Gives the features of the installed licence.</summary>
    public interface ILicenseFeatureProvider
    {
        IEnumerable<LicenseFeatureItem> GetLicenseFeatures();

        LicenseFeatureItem GetLicenseFeature(LicenseFeatureType featureType);
    }

    /// <summary>
    /// Gives the features of the licence the licence controller validates: features come only from a valid licence,
    /// and the licence source names none, so the list is empty and a single feature has no value.
    /// </summary>
    public class LicenseFeatureProvider : ILicenseFeatureProvider
    {
        public IEnumerable<LicenseFeatureItem> GetLicenseFeatures()
        {
            LicenseController.Instance.RefreshLicenseStatus();
            return Enumerable.Empty<LicenseFeatureItem>();
        }

        public LicenseFeatureItem GetLicenseFeature(LicenseFeatureType featureType)
        {
            return new LicenseFeatureItem(featureType, null);
        }
    }
}
