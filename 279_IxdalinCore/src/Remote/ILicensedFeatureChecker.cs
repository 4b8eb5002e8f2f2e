using System;

namespace Ixdalin.Core.Remote
{
    /// <summary>
    /// Answers what the installed licence grants: whether a feature is licensed, how many of it and for which versions.
    /// </summary>
    public interface ILicensedFeatureChecker
    {
        /// <summary>Whether any base package of the licence is active.</summary>
        bool IsAnyBasePackageActive();

        /// <summary>Whether the licence grants the feature.</summary>
        bool IsFeatureLicensed(string featureName);

        /// <summary>How many of the feature the licence grants.</summary>
        long GetLicensedQuantityForFeature(string featureName);

        /// <summary>The version stamp the licence gives the feature.</summary>
        Version GetLicensedVersionStampForFeature(string featureName);
    }
}
