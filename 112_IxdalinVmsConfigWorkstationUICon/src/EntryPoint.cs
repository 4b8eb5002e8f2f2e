using Ixdalin.Cctv.DeviceApi;
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using Ixdalin.UIModules.ConfigClient.AnalogMonitorGroupEditor;
using Ixdalin.Vms.Config.WorkstationUIControls;
using Ixdalin.Vms.Config.DeviceTree;
using ObjectRepository.Packages.Core;
using ObjectRepository.Valuetypes;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Config.WorkstationUIControls
{
    /// <summary>
    ///     Workstation user interface extension.
    /// </summary>
    public class EntryPoint : Ixdalin.RuntimeExtension.EntryPoint
    {
        /// <summary>
        /// This single instance is created on first use of the type and receives every host message
        /// through Entry.
        /// </summary>
        private static readonly EntryPoint entryPoint = new EntryPoint(); // Instance on this EntryPoint module.

        private EntryPoint()
        {
        }

        /// <summary>
        ///     Gets the current instance of EntryPoint.
        /// </summary>
        public EntryPoint Instance
        {
            get { return entryPoint; }
        }

        /// <summary>
        ///     Entry method called by extension host to indicate that the extension has been selected to load.
        /// </summary>
        /// <param name = "msg">Message type</param>
        /// <param name="data">The message data. Can contain any data, depending on the message type. Not used.</param>
        /// <returns>Returns <c>false</c> if the extension could not be loaded.</returns>
        [RxEntryPoint]
        public static bool Entry(Message msg, object data)
        {
            // The base class dispatches the message and in turn calls OnLoad or OnUnload.
            return entryPoint.ProcessEntryPoint(msg, data);
        }

        /// <inheritdoc />
        protected override bool OnLoad(object data)
        {
            // The structure node is registered before its editor and menu providers, which are
            // keyed by its type.
            RegisterStructureNode();
            RegisterEditors();
            RegisterMenus();

            return true;
        }

        /// <inheritdoc />
        protected override bool OnUnload(object data)
        {
            // Nothing is unregistered on unload.
            return true;
        }

        private static void RegisterStructureNode()
        {
            // Without a device tree root, no node is added, but the editors and menus are still
            // registered.
            if (DeviceTree.DeviceTree.Root != null)
            {
                DeviceTree.DeviceTree.Root.AddNode(
                    new WorkstationStructureNode());
            }
        }

        private static void RegisterEditors()
        {
            // Each type is mapped to one editor instance, and every node of that type shares it.
            EditorProviderFactory.Instance.RegisterProvider(typeof(WorkstationStructureNode),
                new WorkstationAdapterEditor());
            EditorProviderFactory.Instance.RegisterProvider(typeof(WorkstationDataObject),
                new WorkstationConfig(ObjectRepositoryAccess.Latest));
            EditorProviderFactory.Instance.RegisterProvider(typeof(DefaultWorkstationDataObject),
                new DefaultWorkstationConfig(ObjectRepositoryAccess.Latest));
        }

        private static void RegisterMenus()
        {
            // Both menu providers receive the latest repository access, so they see the same
            // broker as the editors.
            MenuProviderFactory.MenuProvider.Add(typeof(WorkstationStructureNode),
                new WorkstationAdapterMenu(ObjectRepositoryAccess.Latest));

            MenuProviderFactory.MenuProvider.Add(typeof(WorkstationDataObject),
                new WorkstationMenu(ObjectRepositoryAccess.Latest));
        }
    }
}
