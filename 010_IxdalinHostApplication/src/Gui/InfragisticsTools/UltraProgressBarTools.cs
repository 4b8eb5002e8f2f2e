using Infragistics.Win.UltraWinProgressBar;
using Ixdalin.HostApplication.Api;

namespace Ixdalin.HostApplication.Gui.InfragisticsTools
{
    /// <summary>
    /// Helpers for <see cref="UltraProgressBar"/>.
    /// </summary>
    public static class UltraProgressBarTools
    {
        /// <summary>
        /// Marks the progress bar as formatted by its owner, so applying an appearance to its form leaves it alone
        /// (<see cref="AppearanceExtensions.IGNORE"/>).
        /// </summary>
        public static void MarkProgressBarAsFormatted(UltraProgressBar progressBar)
        {
            progressBar.Tag = AppearanceExtensions.IGNORE;
        }
    }
}
