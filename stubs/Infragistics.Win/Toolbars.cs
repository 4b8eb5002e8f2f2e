// Stand-in for the Infragistics control suite (Infragistics.Win.UltraWinToolbars): UltraToolbarsManager keeps its
// tools and toolbars; each UltraToolbarsDockArea it is given shows the toolbars docked at its position as Windows Forms
// ToolStrips (buttons, labels and hosted controls), and a click on a tool raises the manager's ToolClick.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    public enum DockedPosition { Top, Bottom, Left, Right, Floating }
    public enum ToolbarStyle { Default, Office2000, OfficeXP, Office2003, VisualStudio2005, Office2007, ExplorerBarNativeOS }
    public enum ToolDisplayStyle { Default, ImageOnlyOnToolbars, ImageAndText, TextOnlyAlways, TextOnlyInMenus, ImageOnlyOnLargeToolbars, DefaultForToolType }
    public enum RuntimeCustomizationOptions { None, AllowAllCustomizations }
    public enum MenuAnimationStyle { None, UseWindowsDefault, Random, Unfold, Slide, Fade }

    public class UltraToolbarsManager : Component, ISupportInitialize
    {
        private readonly List<UltraToolbarsDockArea> dockAreas = new List<UltraToolbarsDockArea>();

        public UltraToolbarsManager()
        {
            Tools = new RootToolsCollection(this);
            Toolbars = new ToolbarsCollection(this);
            ToolbarSettings = new ToolbarSettings();
        }

        public UltraToolbarsManager(IContainer container) : this()
        {
            container?.Add(this);
        }

        public event ToolClickEventHandler ToolClick;

        public RootToolsCollection Tools { get; }
        public ToolbarsCollection Toolbars { get; }
        public ToolbarSettings ToolbarSettings { get; }
        /// <summary>
        /// These manager settings are only stored and nothing in this stub reads them: toolbars
        /// never lock, float, change style, turn flat, open menus or take a custom cursor because
        /// of them, whereas the library's manager draws and behaves by them.
        /// </summary>
        public bool LockToolbars { get; set; }
        public ToolbarStyle Style { get; set; }
        public bool UseLargeImagesOnToolbar { get; set; }
        public int DesignerFlags { get; set; }
        public ContainerControl DockWithinContainer { get; set; }
        public Type DockWithinContainerBaseType { get; set; }
        public RuntimeCustomizationOptions RuntimeCustomizationOptions { get; set; }
        public int ShowFullMenusDelay { get; set; }
        public MenuAnimationStyle MenuAnimationStyle { get; set; }
        public DefaultableBoolean UseFlatMode { get; set; }
        public Cursor Cursor { get; set; }

        public void BeginInit() { }

        public void EndInit() { Rebuild(); }

        internal void Register(UltraToolbarsDockArea dockArea)
        {
            if (!dockAreas.Contains(dockArea)) dockAreas.Add(dockArea);
            dockArea.Rebuild();
        }

        internal void Rebuild()
        {
            foreach (var area in dockAreas) area.Rebuild();
        }

        internal void RaiseToolClick(ToolBase tool)
        {
            ToolClick?.Invoke(this, new ToolClickEventArgs(tool));
            tool.RaiseToolClick();
        }

        /// <summary>Finds the control a container tool names, on the form the manager docks in.</summary>
        internal Control FindControl(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var root = DockWithinContainer ?? dockAreas.Select(a => a.FindForm() ?? a.Parent).FirstOrDefault(c => c != null);
            return root?.Controls.Find(name, true).FirstOrDefault(c => !(c is UltraToolbarsDockArea));
        }
    }

    /// <summary>
    /// Only stored: no dock area or strip reads these flags, so docking permissions, hiding,
    /// floating, customizing, padding, row filling and ShowToolTips have no effect in this stub,
    /// while the library's toolbars follow them.
    /// </summary>
    public class ToolbarSettings
    {
        public DefaultableBoolean AllowCustomize { get; set; }
        public DefaultableBoolean AllowDockBottom { get; set; }
        public DefaultableBoolean AllowDockRight { get; set; }
        public DefaultableBoolean AllowDockLeft { get; set; }
        public DefaultableBoolean AllowDockTop { get; set; }
        public DefaultableBoolean AllowFloating { get; set; }
        public DefaultableBoolean AllowHiding { get; set; }
        public DefaultableBoolean FillEntireRow { get; set; }
        public DefaultableBoolean ShowToolTips { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingTop { get; set; }
        public int PaddingRight { get; set; }
        public int PaddingBottom { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
    }

    public class UltraToolbarsDockArea : Control
    {
        private UltraToolbarsManager toolbarsManager;
        private DockedPosition dockedPosition;

        public DockedPosition DockedPosition
        {
            get { return dockedPosition; }
            set
            {
                dockedPosition = value;
                // Floating gives no docking; a toolbar whose DockedPosition is Floating shows only
                // on a dock area that is itself set to Floating, whereas the library shows a
                // floating toolbar in a window of its own.
                Dock = value == DockedPosition.Top ? DockStyle.Top : value == DockedPosition.Bottom ? DockStyle.Bottom
                    : value == DockedPosition.Left ? DockStyle.Left : value == DockedPosition.Right ? DockStyle.Right : DockStyle.None;
                Rebuild();
            }
        }

        public UltraToolbarsManager ToolbarsManager
        {
            get { return toolbarsManager; }
            set
            {
                toolbarsManager = value;
                value?.Register(this);
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            Rebuild();
        }

        /// <summary>Shows a ToolStrip for each toolbar docked at this area's position.</summary>
        private bool rebuilding;

        internal void Rebuild()
        {
            if (rebuilding) return;
            rebuilding = true;
            try
            {
                RebuildStrips();
            }
            finally
            {
                rebuilding = false;
            }
        }

        private void RebuildStrips()
        {
            SuspendLayout();
            for (var i = Controls.Count - 1; i >= 0; i--)
            {
                var strip = Controls[i] as ToolStrip;
                if (strip == null) continue;
                foreach (var host in strip.Items.OfType<ToolStripControlHost>().ToList()) strip.Items.Remove(host);
                Controls.RemoveAt(i);
                strip.Dispose();
            }
            var height = 0;
            var width = 0;
            if (toolbarsManager != null)
            {
                // Each visible toolbar gets a strip of its own, ordered only by DockedRow;
                // DockedColumn is never read, so toolbars that share a row are stacked one above
                // another instead of sitting side by side as the library places them.
                foreach (var toolbar in toolbarsManager.Toolbars.Where(t => t.DockedPosition == dockedPosition && t.Visible).OrderByDescending(t => t.DockedRow))
                {
                    var strip = toolbar.CreateStrip(toolbarsManager);
                    strip.Dock = dockedPosition == DockedPosition.Left || dockedPosition == DockedPosition.Right ? DockStyle.Left : DockStyle.Top;
                    Controls.Add(strip);
                    height += strip.PreferredSize.Height;
                    width = Math.Max(width, strip.PreferredSize.Width);
                }
            }
            if (dockedPosition == DockedPosition.Top || dockedPosition == DockedPosition.Bottom) Height = height;
            else Width = height == 0 ? 0 : width;
            ResumeLayout();
        }
    }

    public class ToolbarsCollection : IEnumerable<UltraToolbar>
    {
        private readonly List<UltraToolbar> toolbars = new List<UltraToolbar>();
        private readonly UltraToolbarsManager manager;

        internal ToolbarsCollection(UltraToolbarsManager manager) { this.manager = manager; }

        public int Count { get { return toolbars.Count; } }
        public UltraToolbar this[int index] { get { return toolbars[index]; } }
        public UltraToolbar this[string key] { get { return toolbars.FirstOrDefault(t => t.Key == key); } }

        public void AddRange(UltraToolbar[] newToolbars)
        {
            foreach (var toolbar in newToolbars) toolbar.Manager = manager;
            toolbars.AddRange(newToolbars);
            manager.Rebuild();
        }

        public UltraToolbar Add(string key)
        {
            var toolbar = new UltraToolbar(key) { Manager = manager };
            toolbars.Add(toolbar);
            manager.Rebuild();
            return toolbar;
        }

        public IEnumerator<UltraToolbar> GetEnumerator() { return toolbars.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class UltraToolbar
    {
        private bool visible = true;

        public UltraToolbar(string key)
        {
            Key = key;
            Text = key;
            NonInheritedTools = new ToolsCollection(this);
            Settings = new ToolbarSettings();
        }

        internal UltraToolbarsManager Manager { get; set; }
        public string Key { get; set; }
        public string Text { get; set; }
        public int DockedColumn { get; set; }
        public int DockedRow { get; set; }
        public DockedPosition DockedPosition { get; set; }
        public ToolsCollection NonInheritedTools { get; }
        public ToolsCollection Tools { get { return NonInheritedTools; } }
        public ToolbarSettings Settings { get; }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Manager?.Rebuild(); }
        }

        internal void Changed() { Manager?.Rebuild(); }

        internal ToolStrip CreateStrip(UltraToolbarsManager manager)
        {
            // The grip is always hidden and item tool tips always on, whatever LockToolbars or the
            // ShowToolTips settings say, while the library shows grips on unlocked toolbars and
            // hides tool tips when ShowToolTips is false.
            var strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Text = Text, ShowItemToolTips = true, CanOverflow = true };
            foreach (ToolBase instance in NonInheritedTools)
            {
                var tool = manager.Tools[instance.Key] ?? instance;
                if (!tool.SharedProps.Visible) continue;
                if (instance.InstanceProps.IsFirstInGroup && strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
                var item = tool.CreateItem(manager, instance.InstanceProps.Width > 0 ? instance.InstanceProps.Width : tool.SharedProps.Width);
                if (item != null) strip.Items.Add(item);
            }
            return strip;
        }
    }

    /// <summary>The manager's tools, by key; a change to a tool's shared properties shows on every toolbar using it.</summary>
    public class RootToolsCollection : ToolsCollection
    {
        internal RootToolsCollection(UltraToolbarsManager manager) : base(manager) { }
    }

    public class ToolsCollection : IEnumerable<ToolBase>
    {
        private readonly List<ToolBase> tools = new List<ToolBase>();
        private readonly UltraToolbarsManager manager;
        private readonly UltraToolbar toolbar;

        internal ToolsCollection(UltraToolbarsManager manager) { this.manager = manager; }

        internal ToolsCollection(UltraToolbar toolbar) { this.toolbar = toolbar; }

        public int Count { get { return tools.Count; } }
        public ToolBase this[int index] { get { return tools[index]; } }
        public ToolBase this[string key] { get { return tools.FirstOrDefault(t => t.Key == key); } }

        public bool Exists(string key) { return tools.Any(t => t.Key == key); }

        public void AddRange(ToolBase[] newTools)
        {
            foreach (var tool in newTools) Attach(tool);
            tools.AddRange(newTools);
            Changed();
        }

        public ToolBase AddTool(string key)
        {
            var rootTool = toolbar?.Manager?.Tools[key];
            var tool = rootTool == null ? new ButtonTool(key) : (ToolBase)Activator.CreateInstance(rootTool.GetType(), key);
            Attach(tool);
            tools.Add(tool);
            Changed();
            return tool;
        }

        public void Remove(ToolBase tool)
        {
            tools.Remove(tool);
            Changed();
        }

        public void Clear()
        {
            tools.Clear();
            Changed();
        }

        private void Attach(ToolBase tool)
        {
            if (manager != null) tool.Manager = manager;
        }

        private void Changed()
        {
            if (manager != null) manager.Rebuild(); else toolbar?.Changed();
        }

        public IEnumerator<ToolBase> GetEnumerator() { return tools.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SharedProps
    {
        private readonly ToolBase tool;
        private string caption;
        private bool enabled = true;
        private bool visible = true;
        private string toolTipText;

        internal SharedProps(ToolBase tool)
        {
            this.tool = tool;
            AppearancesSmall = new ToolAppearances(tool);
            AppearancesLarge = new ToolAppearances(tool);
        }

        /// <summary>Whether Dispose was called.</summary>
        public bool Disposed { get; private set; }

        public string Caption { get { return caption; } set { caption = value; tool.Changed(); } }
        public bool Enabled { get { return enabled; } set { enabled = value; tool.Changed(); } }
        public bool Visible { get { return visible; } set { visible = value; tool.Changed(); } }
        public string ToolTipText { get { return toolTipText; } set { toolTipText = value; tool.Changed(); } }
        public int Width { get; set; }
        /// <summary>
        /// Only stored: a spring tool keeps its normal size here, while the library stretches it to
        /// fill the toolbar's spare room.
        /// </summary>
        public bool Spring { get; set; }
        public ToolDisplayStyle DisplayStyle { get; set; }
        public ToolAppearances AppearancesSmall { get; }
        public ToolAppearances AppearancesLarge { get; }
        public object Tag { get; set; }

        public void Dispose() { Disposed = true; }
    }

    public class ToolAppearances
    {
        private readonly ToolBase tool;
        private Appearance appearance;

        internal ToolAppearances(ToolBase tool) { this.tool = tool; }

        public Appearance Appearance
        {
            get
            {
                if (appearance == null) Attach(new Appearance());
                return appearance;
            }
            set
            {
                Attach(value);
                tool.Changed();
            }
        }

        public Appearance HotTrackAppearance { get; set; } = new Appearance();

        private void Attach(Appearance value)
        {
            if (appearance != null) appearance.Changed -= OnChanged;
            appearance = value;
            if (appearance != null) appearance.Changed += OnChanged;
        }

        private void OnChanged(object sender, EventArgs e) { tool.Changed(); }
    }

    public class InstanceProps
    {
        public bool IsFirstInGroup { get; set; }
        public int Width { get; set; }
    }

    public abstract class ToolBase
    {
        protected ToolBase(string key)
        {
            Key = key;
            SharedProps = new SharedProps(this);
            InstanceProps = new InstanceProps();
        }

        public event ToolClickEventHandler ToolClick;

        public string Key { get; }
        public SharedProps SharedProps { get; }
        public SharedProps SharedPropsInternal { get { return SharedProps; } }
        public InstanceProps InstanceProps { get; }
        public string ForceApplyResources { get; set; }
        internal UltraToolbarsManager Manager { get; set; }

        internal void Changed() { Manager?.Rebuild(); }

        internal void RaiseToolClick() { ToolClick?.Invoke(this, new ToolClickEventArgs(this)); }

        internal abstract ToolStripItem CreateItem(UltraToolbarsManager manager, int width);

        protected void Fill(ToolStripItem item, UltraToolbarsManager manager)
        {
            item.Text = SharedProps.Caption ?? string.Empty;
            item.ToolTipText = SharedProps.ToolTipText;
            item.Enabled = SharedProps.Enabled;
            // Only the small appearance's image is used, even when UseLargeImagesOnToolbar is
            // true, while the library then takes the image from the large appearances.
            item.Image = SharedProps.AppearancesSmall.Appearance.Image as Image;
            item.DisplayStyle = item.Image != null && SharedProps.DisplayStyle != ToolDisplayStyle.TextOnlyAlways
                ? (string.IsNullOrEmpty(item.Text) || SharedProps.DisplayStyle == ToolDisplayStyle.ImageOnlyOnToolbars ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText)
                : ToolStripItemDisplayStyle.Text;
        }
    }

    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key) : base(key) { }

        internal override ToolStripItem CreateItem(UltraToolbarsManager manager, int width)
        {
            var item = new ToolStripButton();
            Fill(item, manager);
            item.Click += (s, e) => manager.RaiseToolClick(this);
            return item;
        }
    }

    public class LabelTool : ToolBase
    {
        public LabelTool(string key) : base(key) { }

        internal override ToolStripItem CreateItem(UltraToolbarsManager manager, int width)
        {
            var item = new ToolStripLabel();
            Fill(item, manager);
            return item;
        }
    }

    public class ControlContainerTool : ToolBase
    {
        private Control control;

        public ControlContainerTool(string key) : base(key) { }

        public string ControlName { get; set; }

        public Control Control
        {
            get { return control ?? Manager?.FindControl(ControlName); }
            set { control = value; Changed(); }
        }

        internal override ToolStripItem CreateItem(UltraToolbarsManager manager, int width)
        {
            var hosted = control ?? manager.FindControl(ControlName);
            if (hosted == null) return null;
            control = hosted;
            var item = new ToolStripControlHost(hosted) { AutoSize = width <= 0 };
            if (width > 0) item.Width = width;
            return item;
        }
    }

    public class ToolClickEventArgs : EventArgs
    {
        public ToolClickEventArgs(ToolBase tool) { Tool = tool; }
        public ToolBase Tool { get; }
    }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);
}
