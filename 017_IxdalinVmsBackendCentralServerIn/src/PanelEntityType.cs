namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan
{
    /// <summary>
    /// Selects which result set GetScanResults returns; each member matches the PanelEntity
    /// subclass of the same name.
    /// </summary>
    public enum PanelEntityType
    {
        /// <summary>
        /// Intrusion panel device.
        /// </summary>
        PanelDevice,

        /// <summary>
        /// Intrusion panel area.
        /// </summary>
        PanelArea,

        /// <summary>
        /// Intrusion panel point.
        /// </summary>
        PanelPoint,

        /// <summary>
        /// Intrusion panel output.
        /// </summary>
        PanelOutput,

        /// <summary>
        /// Intrusion panel door.
        /// </summary>
        PanelDoor
    }
}
