using System.Drawing;
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.Shared.Authentication
{
    /// <summary>
    /// Shows why a password change failed.
    /// </summary>
    public interface IChangePasswordErrorNotifier
    {
        DialogResult ShowErrorMessage(string statusText, Image image);
    }
}
