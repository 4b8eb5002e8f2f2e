// Stand-in for the licence source of the server (the installed licence key and its check), which is
// not part of the sources: it always refuses, so the server runs as it does without a licence.
namespace Ixdalin.Vms.Core
{
    internal sealed class LicenseSource
    {
        /// <summary>
        /// False with the reason: no licence is installed.
        /// </summary>
        public bool TryValidate(out string reason)
        {
            reason = "no license installed";
            return false;
        }
    }
}
