/*
 * Checks the path, then collects the TypeNumber and Count attributes of elements at any depth into
 * a dictionary, and raises Done once with a LicenseBundleInfoTaskResult whose dictionary is filled
 * only on success.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Loads a licence bundle info file (.xml): the count of each package of the bundle, by type number. The code
    /// names no format; ours is elements with the attributes TypeNumber and Count.
    /// </summary>
    public class ImportLicenseBundleInfoTask : ExecutableTask
    {
        public string BundleInfoFilePath { get; set; }

        protected override void RunImpl()
        {
            // An empty path and a file that does not exist both end as LicensePathMissing.
            if (string.IsNullOrEmpty(BundleInfoFilePath) || !File.Exists(BundleInfoFilePath))
            {
                RaiseDone(new LicenseBundleInfoTaskResult(this, false, LicenseImportState.LicensePathMissing, null));
                return;
            }

            var bundleInfo = new Dictionary<string, long>();
            try
            {
                foreach (var element in XDocument.Load(BundleInfoFilePath).Descendants())
                {
                    var typeNumber = (string)element.Attribute("TypeNumber");
                    var count = (string)element.Attribute("Count");
                    // An element lacking either attribute is skipped.
                    if (typeNumber != null && count != null)
                    {
                        // A repeated type number keeps the last count read: counts 2 then 5 give
                        // 5.
                        bundleInfo[typeNumber] = long.Parse(count, CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception)
            {
                // Unreadable XML or a count that is not a whole number ends as UnknownError,
                // dropping any counts already read.
                RaiseDone(new LicenseBundleInfoTaskResult(this, false, LicenseImportState.UnknownError, null));
                return;
            }

            RaiseDone(new LicenseBundleInfoTaskResult(this, true, LicenseImportState.Succeeded, bundleInfo));
        }
    }
}
