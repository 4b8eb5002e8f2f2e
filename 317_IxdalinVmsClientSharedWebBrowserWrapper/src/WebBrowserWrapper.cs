using System.Diagnostics;

namespace Ixdalin.Vms.Client.Shared.WebBrowserWrapper
{
    /// <summary>Opens a device's web page in the user's web browser.</summary>
    public static class WebBrowserWrapper
    {
        public static void ShowPage(string scheme, string address)
        {
            Process.Start(scheme + "://" + address);
        }
    }
}
