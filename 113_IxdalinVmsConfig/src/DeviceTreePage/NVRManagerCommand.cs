using Ixdalin.HostApplication.Api;

namespace Ixdalin.Vms.Config.DeviceTreePage
{
    /// <summary>
    /// Command to open the NVR manager dialog
    /// </summary>
    public class NVRManagerCommand : ICommand
    {
        public void Execute()
        {
            NVRManager frmNvrManager = new NVRManager();
            // The dialog is modal, so Execute returns only after the manager window closes.
            frmNvrManager.ShowDialog();
        }

        /// <summary>
        /// The name to be display in context menu
        /// </summary>
        public string DisplayName
        {
            get { return Resources.IDS_NVR_MANAGER; }
        }

        /// <summary>
        /// The unique name of the command
        /// </summary>
        public string Name
        {
            // Fixed identifier for the command; it must stay unique among registered commands.
            get { return "NVRManager"; }
        }

    }
}
