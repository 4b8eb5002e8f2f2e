/*
 * Describes an expansion package whose license is valid unless its status code is 1 or 2. While
 * valid, its status shows the activated count, and bundle info sets its multiplicity text.
 */
using Ixdalin.Core.Remote;
using Ixdalin.Vms.ConfigWizard.UiStrings;
using System.Collections.Generic;
using System.Globalization;


namespace Ixdalin.Vms.ConfigWizard.LicenseWizard.Pages.PackageSelection.LicenseCategory
{
	public class ExpansionPackageViewModel : SelectedLicenseViewModel
	{
		public ExpansionPackageViewModel(LicenseStatus licenseStatus) : base(licenseStatus)
		{
		}

		public override bool IsLicenseValid => LicenseStatus.licStatus != 1L && LicenseStatus.licStatus != 2L;

		public override string Status
		{
			get
			{
				// An invalid license shows an empty status instead of a count.
				if (!IsLicenseValid)
				{
					return string.Empty;
				}

				return string.Format(ResPackageSelection.StatusTypeActivatedCount, LicenseStatus.Count);
			}
		}

		public override int ValidationType => 3;

		/// <summary>
		/// The bundle's number becomes the multiplicity text, formatted with the invariant culture
		/// so the text does not depend on the user's locale.
		/// </summary>
		protected override void DoFillBundleInfo(KeyValuePair<string, long> bundleInfo)
		{
			MultiplicityInput = bundleInfo.Value.ToString(CultureInfo.InvariantCulture);
		}

		public override string ToString()
		{
			return string.Format("ExpansionPackage {0} ({1})", ReadableName, TypeNumber);
		}
	}
}
