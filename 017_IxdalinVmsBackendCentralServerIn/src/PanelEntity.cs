namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan
{
    using System;

    /// <summary>
    /// Represents the common part of every entity (device, area, addressable function).
    /// </summary>
    public class PanelEntity
    {
        /// <summary>
        /// Gets or sets the ID of the entity.
        /// </summary>
        public Guid Id
        {
            // Defaults to Guid.Empty until the scanner assigns it.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ID of the entity's parent.
        /// </summary>
        public Guid ParentId
        {
            // Links an entity to its parent's Id, so a page of results can be rebuilt into a tree.
            get;
            set;
        }
    }
}
