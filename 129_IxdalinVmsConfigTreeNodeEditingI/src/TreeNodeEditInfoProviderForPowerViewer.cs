/*
 * Decides whether a tree node may be deleted, renamed, shown in the device editor or given context
 * menus, depending on whether its data object sits below a VRM. Each query first asks the broker
 * whether this is a Power Viewer configuration. Outside that mode every query allows the action,
 * except that a null tag array never shows the device editor. Tags can be data objects or wrappers
 * around them, and renaming also accepts logical tree nodes.
 */
using Ixdalin.Utilities;
using ObjectRepository;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Trees;

namespace Ixdalin.Vms.Config.TreeNodeEditing.Impl
{
    public class TreeNodeEditInfoProviderForPowerViewer : ITreeNodeEditInfoProvider
    {
        private readonly IObjectBroker broker;

        public TreeNodeEditInfoProviderForPowerViewer(IObjectBroker broker) 
        {
            this.broker = broker;
        }

        private static bool HasParentVrm(object tag)
        {
            // A tag that is neither a DataObject nor a wrapper around one gives null, which skips
            // the loop and returns false.
            var dataObject = tag as DataObject ?? (tag as IWrapperObject)?.WrappedObject as DataObject;
            // A VRM itself does not count as having a VRM parent.
            if (IsBaseVrmDataObject(dataObject))
            {
                return false;
            }

            while (dataObject != null)
            {
                if (IsBaseVrmDataObject(dataObject))
                {
                    return true;
                }

                // Climbs the parent chain; a null parent ends the walk, and so does any object
                // that is not a CompositeDeviceDataObject.
                dataObject = (dataObject as CompositeDeviceDataObject)?.Parent;
            }

            return false;
        }

        private static bool IsBaseVrmDataObject(DataObject dataObject)
        {
            return dataObject is BaseVrmDataObject;
        }

        private bool HasParentVrmInPowerViewerMode(object tag)
        {
            if (!ObjectRepository.Packages.PowerViewerInformationProvider.IsPowerViewerConfiguration(broker))
            {
                return false;
            }

            return HasParentVrm(tag);
        }

        private static DataObject ExtractDataObject(object tag)
        {
            object instance;
            if (tag is LogicalTreeNode treeNode)
            {
                // The root node has no parent and yields null, which HasParentVrm reads as "no VRM
                // parent", so the root stays renamable.
                if (treeNode.Parent == null)
                {
                    return null;
                }

                instance = treeNode.LinkedObject;
            }
            else
            {
                instance = tag;
            }

            var wrapperObject = (instance as IWrapperObject);
            if (wrapperObject != null)
            {
                instance = wrapperObject.WrappedObject;
            }
            return instance as DataObject;
        }

        public bool CanBeDeleted(object tag)
        {
            return !HasParentVrmInPowerViewerMode(tag);
        }

        public bool CanBeRenamed(object tag)
        {
            var dataObject = ExtractDataObject(tag);
            return !HasParentVrmInPowerViewerMode(dataObject);
        }

        public bool ShouldShowDeviceEditor(object[] tags)
        {
            if (tags == null)
            {
                return false;
            }

            if (!ObjectRepository.Packages.PowerViewerInformationProvider.IsPowerViewerConfiguration(broker))
            {
                return true;
            }

            foreach (var tag in tags)
            {
                // Unlike HasParentVrm, a selected VRM itself hides the editor, as does any tag
                // below one; an empty array yields true.
                if (tag is BaseVrmDataObject)
                {
                    return false;
                }

                if (HasParentVrm(tag))
                {
                    return false;
                }
            }

            return true;
        }

        public bool ShouldShowContextMenus(object tag)
        {
            return !HasParentVrmInPowerViewerMode(tag);
        }
        
    }
}
