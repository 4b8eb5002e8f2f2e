using System.Drawing;

namespace Ixdalin.Vms.Client.Shared.Authentication
{
    /// <summary>
    /// A login dialog's two status lines: the top one for the server state and progress, the bottom
    /// one for the outcome of a log-on. SetTopStatus without forceUpdate may be ignored while the
    /// dialog keeps a forced top status.
    /// </summary>
    public interface IAuthDataProviderStatus
    {
        void SetBottomStatus(string statusText, Image img);

        void SetTopStatus(string statusText, Image img);

        void SetTopStatus(string statusText, Image img, bool forceUpdate);
    }
}
