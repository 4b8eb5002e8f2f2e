using ObjectRepository.Toolkit;

namespace Ixdalin.Vms.Config
{
    /// <summary>What changed in the device tree.</summary>
    public enum StructureChangeMode
    {
        /// <summary>Nodes were added or removed.</summary>
        NodeInSubTreeCreatedOrDeleted,

        /// <summary>The given objects changed.</summary>
        ObjectsChanged,
    }

    public delegate void SubsetNeedUpdateHandler(StructureChangeMode structureChangeMode, params object[] changedObjects);

    /// <summary>
    /// The context menus of the device tree, by type of node object (a type's menu merges those of its base
    /// types), and the notice the menus give when they changed the configuration.
    /// </summary>
    public static class MenuProviderFactory
    {
        public static HierarchicalType2MultiMenuProviderMap MenuProvider { get; } = HierarchicalType2MultiMenuProviderMap.CreateForDeviceTree();

        /// <summary>
        /// Raised (sender: the object) before an object is removed from the device tree; a handler that sets
        /// Cancel keeps it.
        /// </summary>
        public static event System.ComponentModel.CancelEventHandler BeforeRemoveEvent;

        /// <summary>Asks the handlers of <see cref="BeforeRemoveEvent"/>; true if the object may be removed.</summary>
        public static bool RaiseBeforeRemoveEvent(object removed)
        {
            var e = new System.ComponentModel.CancelEventArgs();
            BeforeRemoveEvent?.Invoke(removed, e);
            return !e.Cancel;
        }

        /// <summary>Raised when a menu has changed the configuration, so that the tree shows it.</summary>
        public static event SubsetNeedUpdateHandler SubsetNeedUpdate;

        /// <summary>
        /// Reports the objects a menu changed; without objects, that nodes were added or removed under the root.
        /// </summary>
        public static void RaiseUpdateEvent(params object[] changedObjects)
        {
            var handler = SubsetNeedUpdate;
            if (handler == null)
            {
                return;
            }
            if (changedObjects.Length == 0)
            {
                handler(StructureChangeMode.NodeInSubTreeCreatedOrDeleted, DeviceTree.DeviceTree.Root);
            }
            else
            {
                handler(StructureChangeMode.ObjectsChanged, changedObjects);
            }
        }
    }
}
