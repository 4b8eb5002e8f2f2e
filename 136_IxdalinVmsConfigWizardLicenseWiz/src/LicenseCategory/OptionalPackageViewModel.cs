/*
 * Describes an optional package that is valid unless its status code is 1 or 2. Those two codes
 * show as key missing or key mismatch, and every other code shows as permanently active.
 */
using Ixdalin.Core.Remote;
using Ixdalin.Vms.ConfigWizard.UiStrings;


namespace Ixdalin.Vms.ConfigWizard.LicenseWizard.Pages.PackageSelection.LicenseCategory
{
	public class OptionalPackageViewModel : SelectedLicenseViewModel
	{
		public OptionalPackageViewModel(LicenseStatus licenseStatus) : base(licenseStatus)
		{
		}

		public override bool IsLicenseValid => LicenseStatus.licStatus != 1L && LicenseStatus.licStatus != 2L;

		public override string Status
		{
			get
			{
				switch (LicenseStatus.licStatus)
				{
					case 1:
						return ResPackageSelection.StatusTypeKeyMissing;
					case 2:
						return ResPackageSelection.StatusTypeKeyMismatch;
					// Every other code, including any expiry-style value, shows the ever-active
					// text, and no date is checked.
					default:
						return ResPackageSelection.StatusTypeEverActive;
				}
			}
		}

		public override int ValidationType => 2;

		public override string ToString()
		{
			return string.Format("OptionalPackage {0} ({1})", ReadableName, TypeNumber);
		}
	}
}
