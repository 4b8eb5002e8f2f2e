using System;
using Ixdalin.Controls.Toolkit;
using ObjectRepository.Packages.Atm;

namespace Ixdalin.Vms.Config.AtmUIControls
{
    /// <summary>
    /// This class provides access to the dll specified by the Entry() method
    /// </summary>
    public class EntryPoint : RuntimeExtension.EntryPoint
    {
        /// <summary>
        /// singleton instance of the EntryPoint class
        /// </summary>
        private static EntryPoint entryPoint = new EntryPoint();

        /// <summary>
        /// Private constructor of the EntryPoint class
        /// </summary>
        private EntryPoint()
        {
        }

        /// <summary>
        /// Loads the dll
        /// </summary>
        /// <param name="data">Not used.</param>
        /// <param name="msg">identifier of the message send to the dll</param>
        /// <returns>The result of processing the entry point.</returns>
        [RuntimeExtension.Attributes.RxEntryPoint]
        public static bool Entry(RuntimeExtension.Message msg, object data)
        {
            // All messages go to the single static instance, because the constructor is private.
            return entryPoint.ProcessEntryPoint(msg, data);
        }

        /// <summary>
        /// Gets called, when the dll should be loaded. This method just registers the DeviceEditors and DeviceMenus.
        /// </summary>
        /// <param name="data">Not used.</param>
        /// <returns>Always true.</returns>
        protected override bool OnLoad(object data)
        {
            // Editors are registered before menus. Loading always reports success, even when the
            // menu node type is not found.
            RegisterEditors();
            RegisterMenus();

            return true;
        }

        /// <summary>
        /// Register the Editors.
        /// </summary>
        private static void RegisterEditors()
        {
            // Editors are looked up by the full name of the data object type and created from the
            // assembly-qualified name of the editor.
            EditorProviderFactory.Instance.RegisterProvider(typeof(DtpDataObject).FullName, typeof(DtpAdapterEditor).AssemblyQualifiedName);
            EditorProviderFactory.Instance.RegisterProvider(typeof(AtmDataObject).FullName, typeof(AtmAdapterEditor).AssemblyQualifiedName);
        }

        /// <summary>
        /// Get the PosAndAtmMainStructureNode Type. Because PosAndAtmMainStructureNode is located in an external DLL
        /// which is not referenced, the Type is determined via reflection.
        /// </summary>
        /// <returns>PosAndAtmMainStructureNode type</returns>
        private static Type GetNodeType()
        {
            // Returns null when that assembly cannot be loaded. The type is not referenced
            // directly, so there is no compile-time dependency.
            return Type.GetType("Ixdalin.Vms.Config.PosAndAtmMainStructureNode, Ixdalin.Vms.Config.DeviceTree.Extension.MiscDevices");
        }

        /// <summary>
        /// Register the Context Menus.
        /// </summary>
        private static void RegisterMenus()
        {
            Type nodeType = GetNodeType();

            // Without the node type, the menu for creating an adapter is not offered, but the ATM
            // menu on adapters still is.
            if (nodeType != null)
            {
                MenuProviderFactory.MenuProvider.Add(nodeType, new DtpAdapterMenu());
            }

            MenuProviderFactory.MenuProvider.Add(typeof(DtpDataObject), new AtmAdapterMenu());
        }

        /// <summary>
        /// Gets called, when the dll gets unloaded. Nothing is done here.
        /// </summary>
        /// <param name="data">Not used.</param>
        /// <returns>Always true.</returns>
        protected override bool OnUnload(object data)
        {
            return true;
        }
    }
}
