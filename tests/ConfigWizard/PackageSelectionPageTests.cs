using System.Collections.Generic;
using System.Linq;
using Ixdalin.Core.Remote;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;
using Ixdalin.Vms.ConfigWizard.LicenseWizard.Pages.PackageSelection;
using Ixdalin.Vms.ConfigWizard.LicenseWizard.Pages.PackageSelection.LicenseCategory;
using Xunit;

namespace Ixdalin.Tests.ConfigWizard
{
    public partial class WizardDomain
    {
        /// <summary>
        /// Runs the page managing task on the wizard's wiring, opens the package selection page and runs the wired
        /// package import on the given file. Returns the packages the page shows before and after, the import's
        /// success and state as the page shows them, and whether a dialog is still open on the main view model.
        /// </summary>
        public string[] ImportOnThePackageSelectionPage(string packageFile)
        {
            var wiring = GartevoConfigurationManager.GetSection<WiringConfigSection>("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(wiring.ObjectDefinitions("Bootstrap", Condition.Allways));
            provider.PushContext(wiring.ObjectDefinitions("Authentication", Condition.Allways));
            new ManageWizardPagesTask().Run();
            var page = ServiceProvider.GetObject<PackageSelectionViewModel>("PackageSelectionViewModel");
            page.Reset();
            int before = page.Packages.Count;
            var task = ServiceProvider.GetObject<ImportLicensePackageTask>("ImportLicensePackageTask");
            task.PackageFilePath = packageFile;
            task.Run();
            var result = (LicenseImportTaskResult)page.GetContent();
            return new[] { before + "/" + page.Packages.Count, result.Succeeded + "/" + result.TaskState, (ServiceProvider.GetObject<MainViewModel>("MainViewModel").PopUpDialog == null).ToString() };
        }
    }

    public class PackageSelectionPageTests
    {
        /// <summary>
        /// With the licence source that refuses, the package selection page lists no package; an import of a package
        /// file that is not there ends LicensePathMissing, shown on the page, and the progress dialog is closed.
        /// </summary>
        [Fact]
        public void TheRefusingSourceListsNoPackageAndAnImportWithoutFileEndsPathMissing()
        {
            var domain = WizardDomain.Create(config => config);

            string[] shown = domain.ImportOnThePackageSelectionPage("/nonexistent/package.lif");

            Assert.Equal(new[] { "0/0", "False/LicensePathMissing", "True" }, shown);
        }

        /// <summary>
        /// A base package is valid without expiry (0) or until its expiry date, never with a key error (1, 2).
        /// </summary>
        [Fact]
        public void ABasePackageIsValidUntilItsExpiryDateAndNeverWithAKeyError()
        {
            var valid = new[] { 0L, 1L, 2L, 20000101L, 99991231L }.Select(s => new BasePackageViewModel(new LicenseStatus { licStatus = s }).IsLicenseValid);

            Assert.Equal(new[] { true, false, false, false, true }, valid);
        }

        /// <summary>
        /// A loaded bundle info fills an expansion package's count from its entry (by type number), written without
        /// group separators; a package the bundle does not name keeps its input.
        /// </summary>
        [Fact]
        public void ABundleInfoFillsTheCountOfThePackagesItNames()
        {
            var named = new ExpansionPackageViewModel(new LicenseStatus { TypeNumber = "MBV-XCHAN", Count = 2 });
            var other = new ExpansionPackageViewModel(new LicenseStatus { TypeNumber = "MBV-XDEC" });
            var bundle = new Dictionary<string, long> { { "MBV-XCHAN", 1000 } };

            named.FillBundleInfo(bundle);
            other.FillBundleInfo(bundle);

            Assert.Equal("1000", named.MultiplicityInput);
            Assert.Null(other.MultiplicityInput);
        }
    }
}
