/*
 * Filters a tree so that only logical tree nodes are shown, and hides any node whose underlying
 * object is a relay, input, sequence, scriptlet or redundant device. Any tag that is not a
 * LogicalTreeNode is hidden.
 */
using ObjectRepository;
using ObjectRepository.Packages.Trees;
using System;
using Ixdalin.Controls.Toolkit;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.Sequence;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Core;
using ObjectRepository.Toolkit;

namespace Ixdalin.Vms.Config.AlarmConfiguration 
{
    class CameoContentVisibilityProvider : VisibilityProvider
    {
        static DataObjectProvider objectProvider = new DefaultObjectProvider();

        public bool IsVisibilityOfChildrenChanged(object parent)
        {
            // Reporting true on every call means children are always treated as needing
            // re-evaluation.
            return true;
        }

        public bool Visible(object tag)
        {
            if (tag is LogicalTreeNode)
            {
                // The node's data object is resolved through one static provider that is shared by
                // all instances.
                var data = objectProvider.Object(tag);
                if (data is RelayDataObject ||
                    data is InputDataObject ||
                    data is SequenceDataObject ||
                    data is ScriptletObject ||
                    data is IRedundantDevice)
                    return false;
                else return true;
            }
            return false;
        }
    }
}
