namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan
{
    /// <summary>
    /// Intrusion panel's device.
    /// </summary>
    public class PanelDevice : PanelEntity
    {
        /// <summary>
        /// Gets or sets the name of the panel type.
        /// </summary>
        public string PanelTypeName
        {
            // Only type-specific data a device carries; nothing here validates it.
            get;
            set;
        }
    }
}
