using System;
using Ixdalin.Core.Remote;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// Answers from the licence status the LicenseController validated at start. The sources hold no licence
    /// contents (features, quantities, versions), so a feature counts as licensed only with a valid licence,
    /// and no quantity or version is granted.
    /// </summary>
    public class LicensedFeatureChecker : ILicensedFeatureChecker
    {
        public bool IsAnyBasePackageActive() => LicenseController.Instance.IsLicensed;

        public bool IsFeatureLicensed(string featureName) => LicenseController.Instance.IsLicensed;

        public long GetLicensedQuantityForFeature(string featureName) => 0;

        public Version GetLicensedVersionStampForFeature(string featureName) => null;
    }
}
