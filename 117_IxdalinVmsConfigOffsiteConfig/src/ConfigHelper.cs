using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Config.Core;

namespace Ixdalin.Vms.Config.OffsiteConfig
{
    /// <summary>
    /// Helpers for the configuration client's commands that work on the whole configuration.
    /// </summary>
    public static class ConfigHelper
    {
        /// <summary>
        /// Asks the page shown in the main window to save its pending changes; false when they were not saved.
        /// </summary>
        public static bool RequestSaveData()
        {
            ConfigMainForm mainForm = GuiHost.Application.MainForm as ConfigMainForm;
            return mainForm == null || mainForm.ActivePage == null || mainForm.ActivePage.RequestSaveData();
        }
    }
}
