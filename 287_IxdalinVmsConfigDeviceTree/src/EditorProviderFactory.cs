using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Config.DeviceTree.Api;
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

        private readonly Dictionary<string, IDeviceEditor> editorsByName = new Dictionary<string, IDeviceEditor>();

        private readonly Dictionary<string, string> namedEditors = new Dictionary<string, string>();

        public static EditorProviderFactory Instance { get; } = new EditorProviderFactory();

        public void RegisterProvider(Type type, IDeviceEditor editor)
        {
            editors[type] = editor;
        }

        /// <summary>Registers an editor instance by the node object's full type name.</summary>
        public void RegisterProvider(string typeName, IDeviceEditor editor)
        {
            editorsByName[typeName] = editor;
        }

        /// <summary>
        /// Registers an editor by names (the node object's full type name, the editor's assembly-qualified
        /// type name): the editor is made when a node of that type is first shown.
        /// </summary>
        public void RegisterProvider(string typeName, string editorTypeName)
        {
            namedEditors[typeName] = editorTypeName;
        }

        /// <summary>The editor registered for the type; null if there is none.</summary>
        public IDeviceEditor Editor(Type type)
        {
            IDeviceEditor editor;
            string editorTypeName;
            if (!editors.TryGetValue(type, out editor) && !editorsByName.TryGetValue(type.FullName, out editor)
                && namedEditors.TryGetValue(type.FullName, out editorTypeName))
            {
                editor = (IDeviceEditor)Activator.CreateInstance(Type.GetType(editorTypeName, true));
                editors[type] = editor;
            }
            if (editor != null)
            {
                shownEditors.Add(editor);
            }
            return editor;
        }

        private readonly HashSet<IDeviceEditor> shownEditors = new HashSet<IDeviceEditor>();

        /// <summary>The editors handed out for a node so far.</summary>
        private IEnumerable<IDeviceEditor> Editors
        {
            get { return shownEditors; }
        }

        /// <summary>The editors handed out so far that filter their content with the filter box.</summary>
        public IEnumerable<IFilterableDeviceEditor> FilterableDeviceEditors
        {
            get { return Editors.OfType<IFilterableDeviceEditor>(); }
        }

        /// <summary>Every editor handed out so far that tracks its changes accepts them.</summary>
        public void AcceptChanges()
        {
            foreach (var editor in Editors.OfType<System.ComponentModel.IChangeTracking>().Where(e => e.IsChanged).ToList())
            {
                editor.AcceptChanges();
            }
        }

        /// <summary>Every editor handed out so far that can revert its changes drops them.</summary>
        public void RejectChanges()
        {
            foreach (var editor in Editors.OfType<System.ComponentModel.IRevertibleChangeTracking>().Where(e => e.IsChanged).ToList())
            {
                editor.RejectChanges();
            }
        }

        /// <summary>Whether the editor is shown, i.e. its control is placed in the page.</summary>
        public bool IsEditorActivated(IDeviceEditor editor)
        {
            return editor.Editor != null && editor.Editor.Parent != null;
        }

        /// <summary>Every editor handed out so far follows the client's appearance.</summary>
        public void AppearanceChange(Appearance appearance)
        {
            foreach (IDeviceEditor editor in Editors.ToList())
            {
                editor.OnAppearanceChanged(appearance);
            }
        }
    }
}
