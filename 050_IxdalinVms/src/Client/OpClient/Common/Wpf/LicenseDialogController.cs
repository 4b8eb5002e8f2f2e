using System.Windows.Forms;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Client.OpClient.Common.Wpf
{
	/// <summary>
	/// The licence dialog the archive player shows in place of a log-on: it asks the licence source
	/// and tells the user the result; the player starts only with a valid licence that the user confirms.
	/// </summary>
	public class LicenseDialogController
	{
		public bool ShowDialog()
		{
			LicenseController.Instance.RefreshLicenseStatus();
			bool licensed = LicenseController.Instance.IsLicensed;
			var result = MessageBox.Show(
				licensed ? "A valid licence is installed." : "No valid licence is installed. The Archive Player cannot start.",
				"Archive Player licence",
				licensed ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK,
				licensed ? MessageBoxIcon.Information : MessageBoxIcon.Error);
			return licensed && result == DialogResult.OK;
		}
	}
}
