namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan
{
    /// <summary>
    /// The intrusion panel's point.
    /// </summary>
    public class PanelPoint : PanelEntity
    {
        /// <summary>
        /// Gets or sets the number.
        /// </summary>
        public int Number
        {
            // Numbering scheme and range are set by the scanner that fills this; nothing here
            // checks uniqueness or sign.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            // May be null or empty; no default is assigned.
            get;
            set;
        }
    }
}
