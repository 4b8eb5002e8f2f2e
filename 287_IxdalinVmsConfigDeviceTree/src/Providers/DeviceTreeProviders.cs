using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Controls.Toolkit.DragAndDrop;
using Ixdalin.Controls.Toolkit.FilterProvider;
using Ixdalin.Vms.Config.TreeNodeEditing;
using Ixdalin.Vms.Filter;
using ObjectRepository;
using ObjectRepository.Toolkit;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace Ixdalin.Vms.Config.DeviceTree
{
    /// <summary>
    /// The children of the device tree: a node's own nodes, then the configuration's objects it shows; an object's
    /// children are those its data class marks as [Child] (a DVR's cameras, a panel's areas).
    /// </summary>
    public class DeviceTreeChildrenProvider : ChildrenProvider
    {
        private readonly ObjectBroker broker;
        private readonly ReflectionChildrenProvider objectChildren = new ReflectionChildrenProvider();

        public DeviceTreeChildrenProvider(ObjectBroker broker)
        {
            this.broker = broker;
        }

        public IEnumerable Children(object parent)
        {
            var node = parent as DeviceTreeNode;
            if (node == null)
            {
                return parent == null ? new object[0] : this.objectChildren.Children(parent);
            }
            var children = new ArrayList();
            children.AddRange(node.Nodes.ToList());
            children.AddRange(node.Extent(this.broker));
            return children;
        }

        public bool HasChildren(object parent)
        {
            return this.ChildrenCount(parent) > 0;
        }

        public int ChildrenCount(object parent)
        {
            return this.Children(parent).Cast<object>().Count();
        }
    }

    /// <summary>
    /// Keeps the children another provider gave until <see cref="ClearCache"/>.
    /// </summary>
    public class CachedChildrenProvider : ChildrenProvider
    {
        private readonly ChildrenProvider provider;
        private readonly Dictionary<object, List<object>> cache = new Dictionary<object, List<object>>();

        public CachedChildrenProvider(ChildrenProvider provider)
        {
            this.provider = provider;
        }

        public void ClearCache()
        {
            this.cache.Clear();
        }

        public IEnumerable Children(object parent)
        {
            return this.Cached(parent);
        }

        public bool HasChildren(object parent)
        {
            return this.Cached(parent).Count > 0;
        }

        public int ChildrenCount(object parent)
        {
            return this.Cached(parent).Count;
        }

        private List<object> Cached(object parent)
        {
            List<object> children;
            if (!this.cache.TryGetValue(parent, out children))
            {
                children = this.provider.Children(parent).Cast<object>().ToList();
                this.cache[parent] = children;
            }
            return children;
        }
    }

    /// <summary>
    /// Shows what the inner provider shows and, while a filter is set, only the named objects that match it
    /// and the nodes above them. <see cref="Freeze"/> keeps the answers until the filter changes.
    /// </summary>
    public class DeviceTreeFilterVisibilityProvider : VisibilityProvider
    {
        private readonly VisibilityProvider inner;
        private readonly ChildrenProvider children;
        private readonly Dictionary<object, bool> frozen = new Dictionary<object, bool>();
        private IFilter filter;
        private bool isFrozen;

        public DeviceTreeFilterVisibilityProvider(VisibilityProvider inner, ChildrenProvider children)
        {
            this.inner = inner;
            this.children = children;
        }

        public IFilter Filter
        {
            get { return this.filter; }
            set
            {
                this.filter = value;
                this.isFrozen = false;
                this.frozen.Clear();
            }
        }

        public void Freeze()
        {
            this.isFrozen = true;
        }

        public bool Visible(object tag)
        {
            bool visible;
            if (this.isFrozen && this.frozen.TryGetValue(tag, out visible))
            {
                return visible;
            }
            visible = this.inner.Visible(tag) && (this.filter == null || this.Matches(tag) || this.MatchingBelow(tag) > 0);
            this.frozen[tag] = visible;
            return visible;
        }

        public bool IsVisibilityOfChildrenChanged(object parent)
        {
            return !this.isFrozen;
        }

        /// <summary>The number of objects below the item that match the filter.</summary>
        public int MatchingBelow(object tag)
        {
            return this.children.Children(tag).Cast<object>()
                .Where(this.inner.Visible)
                .Sum(c => (this.Matches(c) ? 1 : 0) + this.MatchingBelow(c));
        }

        private bool Matches(object tag)
        {
            var named = tag as INamedObject;
            return this.filter != null && named != null && this.filter.Match(new FilterValue(named.DisplayName, ValueDescriptor.StringValue));
        }
    }

    /// <summary>
    /// While a filter is set, shows after a node's caption how many objects below it match.
    /// </summary>
    public class FilterCaptionSuffixProvider : CaptionSuffixProvider
    {
        private readonly DeviceTreeFilterVisibilityProvider visibilityProvider;

        public FilterCaptionSuffixProvider(DeviceTreeFilterVisibilityProvider visibilityProvider)
        {
            this.visibilityProvider = visibilityProvider;
        }

        public string CaptionSuffix(object tag)
        {
            if (this.visibilityProvider.Filter == null || !(tag is DeviceTreeNode))
            {
                return string.Empty;
            }
            return " (" + this.visibilityProvider.MatchingBelow(tag) + ")";
        }
    }

    /// <summary>The caption of a tree node or of a named configuration object.</summary>
    public class DeviceTreeCaptionProvider : CaptionProvider
    {
        public string Caption(object tag)
        {
            var node = tag as DeviceTreeNode;
            if (node != null)
            {
                return node.DisplayName;
            }
            var named = tag as INamedObject;
            return named != null ? named.DisplayName : Convert.ToString(tag);
        }
    }

    /// <summary>Gives a tree node's icon; the device icons and state overlays are not drawn here.</summary>
    public class DeviceTreeOverlayProvider : ImageProvider
    {
        public DeviceTreeOverlayProvider(bool showOverlays, bool isPowerViewerConfiguration)
        {
        }

        public Image Image(object tag)
        {
            var node = tag as DeviceTreeNode;
            return node != null ? node.Image : null;
        }
    }

    /// <summary>Names a configuration object as the user renamed it in the tree and tells so.</summary>
    public class DeviceTreeCaptionConsumer : CaptionConsumer
    {
        private readonly GuiTreeController controller;

        public DeviceTreeCaptionConsumer(GuiTreeController controller)
        {
            this.controller = controller;
        }

        public event Action<object> AfterRename;

        public void Caption(object tag, string caption)
        {
            var named = tag as INamedObject;
            if (named == null || named.DisplayName == caption)
            {
                return;
            }
            named.DisplayName = caption;
            this.controller.UpdateLocal(tag);
            this.AfterRename?.Invoke(tag);
        }
    }

    /// <summary>Allows renaming named configuration objects that the edit rules let be renamed.</summary>
    public class DeviceTreeAllowLabelEditProvider : AllowLabelEditProvider
    {
        private readonly bool allow;
        private readonly ITreeNodeEditInfoProvider treeNodeEditInfoProvider;

        public DeviceTreeAllowLabelEditProvider(bool allow, ITreeNodeEditInfoProvider treeNodeEditInfoProvider)
        {
            this.allow = allow;
            this.treeNodeEditInfoProvider = treeNodeEditInfoProvider;
        }

        public bool Allow(object tag)
        {
            return this.allow && tag is INamedObject && (this.treeNodeEditInfoProvider == null || this.treeNodeEditInfoProvider.CanBeRenamed(tag));
        }
    }

    /// <summary>Devices are not moved in the tree by drag and drop: a drop does nothing.</summary>
    public class DeviceTreeDragOverProvider : DragOverProvider
    {
        public DragDropEffects DragOver(object target, IDataObject data)
        {
            return DragDropEffects.None;
        }
    }

    /// <summary>Devices are not moved in the tree by drag and drop: a drop does nothing.</summary>
    public class DeviceTreeDragDropProvider : DragDropProvider
    {
        public DeviceTreeDragDropProvider(GuiTreeController controller)
        {
        }

        public void DragDrop(object target, IDataObject data, DragDropEffects effect)
        {
        }
    }
}
