using System;
using System.Collections.Generic;
using Ixdalin.HostApplication.Api;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// The editors of the device tree, one per type of node object: the extensions register them when they
    /// load, and the device tree page shows the one of the selected node's type.
    /// </summary>
    public class EditorProviderFactory
    {
        private readonly Dictionary<Type, IDeviceEditor> editors = new Dictionary<Type, IDeviceEditor>();

        public static EditorProviderFactory Instance { get; } = new EditorProviderFactory();

        public void RegisterProvider(Type type, IDeviceEditor editor)
        {
            editors[type] = editor;
        }

        /// <summary>The editor registered for the type; null if there is none.</summary>
        public IDeviceEditor Editor(Type type)
        {
            IDeviceEditor editor;
            editors.TryGetValue(type, out editor);
            return editor;
        }
    }
}
