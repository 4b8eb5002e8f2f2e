/*
 * Builds the display entry for a relay combo box, either from a bare name or from a logical tree
 * node whose linked relay supplies the name and whose ancestor folders prefix it. The root node's
 * name is never included.
 */
using System;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.Structure.MalfunctionRelay
{
    internal class RelaysComboBoxItem
    {
        /// <summary>
        /// A name-only item leaves Relay null and uses the same text for both names.
        /// </summary>
        public RelaysComboBoxItem(string name)
        {
            RelayName = name;
            RelayNameWithFolder = name;
        }

        public RelaysComboBoxItem(LogicalTreeNode logicalTreeNode)
        {
            if (logicalTreeNode == null)
            {
                throw new ArgumentNullException(nameof(logicalTreeNode));
            }

            // The node's linked object must be a RelayDataObject.
            SetRelay(logicalTreeNode.LinkedObject as RelayDataObject);

            LogicalTreeNode parent = logicalTreeNode.Parent;
            // Walks upward, wrapping the text with each ancestor's name, and stops below the root.
            // For relay R in folder B inside folder A under the root, the result is format(A,
            // format(B, R)).
            while (parent.Parent != null)
            {
                RelayNameWithFolder = string.Format(Resources.RelayComboBoxItemWithFolderFormatString, parent.DisplayName, RelayNameWithFolder);
                parent = parent.Parent;
            }
        }

        private void SetRelay(RelayDataObject relay)
        {
            Relay = relay;
            RelayName = relay.DisplayName;
            RelayNameWithFolder = relay.DisplayName;
        }

        public string RelayName { get; private set; }

        public string RelayNameWithFolder { get; private set; }

        public RelayDataObject Relay { get; private set; }
    }
}
