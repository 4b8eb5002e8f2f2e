/*
 * Loads a configuration module that adds POS bridge support to the client. The framework calls the
 * static Entry method, which passes the message and data to the single shared instance's
 * base-class ProcessEntryPoint. On load, that instance registers a context-menu provider for the
 * POS/ATM tree node type and an editor for POS bridge data objects.
 */
using System;
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using Ixdalin.IoCServiceProvider;
using ObjectRepository.Packages.PosBridge;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Client.ConfigClient;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Entry point class
    /// </summary>
    public class PosAtmEntryPoint : EntryPoint
    {
        /// <summary>
        /// The only instance, created when the type is initialized; the private constructor
        /// prevents any others.
        /// </summary>
        private static PosAtmEntryPoint entryPoint = new PosAtmEntryPoint();
        private PosAtmEntryPoint()
        {
        }

        public PosAtmEntryPoint Instance
        {
            get { return entryPoint; }
        }
        #region Static methods

        /// <summary>
        /// Entrypoint method which is invoked by the framework 
        /// </summary>
        /// <param name="msg">The message</param>
        /// <param name="data">The additional data which is transmitted to the module</param>
        /// <returns></returns>
        [RxEntryPoint]
        public static bool Entry(Ixdalin.RuntimeExtension.Message msg, object data)
        {
            return entryPoint.ProcessEntryPoint(msg, data);
        }
        #endregion //Static members
        #region Base overrides

        protected override bool OnLoad(object data)
        {
            RegisterMenus();
            RegisterEditors();
            // Load reports success even when the menu registration was skipped.
            return true;
        }

        private static Type GetNodeType()
        {
            // Type.GetType with an assembly-qualified name returns null when the type cannot be
            // resolved, rather than failing the load.
            return Type.GetType("Ixdalin.Vms.Config.PosAndAtmMainStructureNode, Ixdalin.Vms.Config.DeviceTree.Extension.MiscDevices");

        }

        private static void RegisterMenus()
        {
            Type nodeType = GetNodeType();
            // With no resolvable node type, only the menu is skipped; the editor is still
            // registered.
            if (nodeType != null)
            {
                MenuProviderFactory.MenuProvider.Add(nodeType, new PosBridgeAdapterMenu());
            }
        }

        private static void RegisterEditors()
        {
            // The editor is registered as a pair of type-name strings: the data object's full name
            // maps to the editor's assembly-qualified name.
            EditorProviderFactory.Instance.RegisterProvider(typeof(PosBridgeDeviceDataObject).FullName, typeof(PosBridgeEditor).AssemblyQualifiedName);
        }

        protected override bool OnUnload(object data)
        {
            return true;
        }

        #endregion //Base overrides 
    }

}
