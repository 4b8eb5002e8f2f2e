/*
 * Turns a base package's license status code into a validity flag and a localized status text.
 * Codes 0, 1 and 2 are fixed states, and in the status text code 4 also means expired. Any other
 * code is turned into an expiry date by DateConverter and compared with the current time.
 */
using Ixdalin.Core.Remote;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.ConfigWizard.UiStrings;
using System;


namespace Ixdalin.Vms.ConfigWizard.LicenseWizard.Pages.PackageSelection.LicenseCategory
{
	public class BasePackageViewModel : SelectedLicenseViewModel
	{
		public BasePackageViewModel(LicenseStatus licenseStatus) : base(licenseStatus)
		{
		}

		public override bool IsLicenseValid
		{
			get
			{
				switch (LicenseStatus.licStatus)
				{
					// Code 0 is always valid with no expiry, and codes 1 and 2 are never valid.
					case 0:
						return true;
					case 1:
					case 2:
						return false;
					// Any other code is read as an encoded expiry date, so the license stays valid
					// until that moment has passed.
					default:
						var expiredDate = new DateConverter().Convert(LicenseStatus.licStatus);
						return expiredDate >= DateTime.Now;
				}
			}
		}

		public override string Status
		{
			get
			{
				switch (LicenseStatus.licStatus)
				{
					case 0:
						return ResPackageSelection.StatusTypeEverActive;
					case 1:
						return ResPackageSelection.StatusTypeKeyMissing;
					case 2:
						return ResPackageSelection.StatusTypeKeyMismatch;
					case 4:
						return ResPackageSelection.StatusTypeExpired;
				}

				// Codes not matched above are converted the same way, and the text says "expired
				// on" or "will expire" depending on whether the date is before now.
				var expiredDate = new DateConverter().Convert(LicenseStatus.licStatus);
				var statusFormatStr = expiredDate < DateTime.Now ? ResPackageSelection.StatusTypeExpiredOn : ResPackageSelection.StatusTypeWillExpire;

				// The "d" format prints the short date pattern of the current culture.
				return string.Format(statusFormatStr, expiredDate.ToString("d"));
			}
		}

		public override int ValidationType => 1;

		public override string ToString()
		{
			return string.Format("BasePackage {0} ({1})", ReadableName, TypeNumber);
		}
	}
}
