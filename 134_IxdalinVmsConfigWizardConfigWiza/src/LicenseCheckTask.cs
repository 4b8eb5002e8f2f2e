/*
 * Runs a license check against the latest repository version and reports it as a single
 * LicenseCheckTaskResult. The result holds the check outcome, all license features and a customer
 * list with the name and identification number features. On any exception it logs the error and
 * reports false with two new empty lists, so neither path passes null lists to receivers.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;
using log4net;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Performs a license check on the main server.
    /// </summary>
    public class LicenseCheckTask : ExecutableTask
    {
        #region Private fields

        private readonly ILicenseFeatureProvider licenseFeatureProvider;
        private readonly ILog logger = LogManager.GetLogger(typeof(LicenseCheckTask));

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseCheckTask"/> class.
        /// </summary>
        /// <param name="licenseFeatureProvider">The license feature provider.</param>
        public LicenseCheckTask(ILicenseFeatureProvider licenseFeatureProvider)
        {
            this.licenseFeatureProvider = licenseFeatureProvider;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Runs the license check
        /// </summary>
        protected override void RunImpl()
        {
            try
            {
                // CheckTypeAll requests the full check; the outcome is logged and passed unchanged
                // into the result.
                var licenseCheckResult = FeatureStatusVerifcation.LicenseFeatureCheck(ObjectRepository.Types.ElementVersion.Latest, FeatureStatusVerifcation.CheckTypeAll);

                // The provider's features are copied into a new list that belongs to the result; a
                // null sequence here throws and ends in the failure path.
                List<LicenseFeatureItem> features = new List<LicenseFeatureItem>(this.licenseFeatureProvider.GetLicenseFeatures());
                List<LicenseFeatureItem> customerFeatures = new List<LicenseFeatureItem>();
                var customerNameFeature = this.licenseFeatureProvider.GetLicenseFeature(LicenseFeatureType.CustomerName);
                // The customer list always has two entries, name then identification number;
                // List.Add accepts null, so a missing feature still takes its slot.
                customerFeatures.Add(customerNameFeature);
                var customerNumberFeature = this.licenseFeatureProvider.GetLicenseFeature(LicenseFeatureType.CustomerIdentificationNumber);
                customerFeatures.Add(customerNumberFeature);
                this.logger.DebugFormat("License check succeeded = {0}", licenseCheckResult);
                this.RaiseDone(new LicenseCheckTaskResult(this, licenseCheckResult, features, customerFeatures));
            }
            catch (Exception e)
            {
                this.logger.Error(e.Message, e.InnerException);
                this.RaiseDone(new LicenseCheckTaskResult(this, false, new List<LicenseFeatureItem>(), new List<LicenseFeatureItem>()));
            }
        }

        #endregion
    }
}
