// Stand-in for the Infragistics control suite (Infragistics.Win.UltraWinTabControl): UltraTabControl is built on
// TabControl. Its Tabs collection decides which tab pages the TabControl shows and in which order; the controls of the
// shared controls page are shown on whichever tab is selected.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabControl
{
    public enum UltraTabControlStyle { Default, Flat, Wizard, Office2007Ribbon, NotePage, VisualStudio2005 }
    public enum ViewStyle { Default, Standard, Office2003, VisualStudio2005, Office2007 }
    public enum TabOrientation { Default, TopLeft, TopRight, BottomLeft, BottomRight, LeftTop, LeftBottom, RightTop, RightBottom }
    public enum TextOrientation { Default, Horizontal, Vertical, Horizontal90, Vertical270 }

    /// <summary>Stand-in for the library's resource texts looked up by IDS_ key (the dome tool tips the callers ask for);
    /// another key gives null.</summary>
    public static class Resources
    {
        private static readonly System.Collections.Generic.Dictionary<string, string> Texts = new System.Collections.Generic.Dictionary<string, string>
        {
            { "IDS_ToolGotoPos", "Go to position" },
            { "IDS_ToolSavePos", "Save position" },
            { "IDS_ToolExecCommand", "Execute command" },
            { "IDS_ToolSaveCommand", "Save command" }
        };

        public static string GetString(string key) => Texts.TryGetValue(key, out string text) ? text : null;
    }

    public class UltraTabControl : TabControl, ISupportInitialize
    {
        private readonly UltraTabsCollection tabs;
        private UltraTabSharedControlsPage sharedControlsPage;
        private int syncing;

        public UltraTabControl()
        {
            tabs = new UltraTabsCollection(this);
        }

        public event ActiveTabChangingEventHandler ActiveTabChanging;
        public event ActiveTabChangedEventHandler ActiveTabChanged;
        public event SelectedTabChangingEventHandler SelectedTabChanging;
        public event SelectedTabChangedEventHandler SelectedTabChanged;

        public UltraTabsCollection Tabs { get { return tabs; } }

        public UltraTabSharedControlsPage SharedControlsPage
        {
            get { return sharedControlsPage; }
            set { sharedControlsPage = value; ShowSharedControls(); }
        }

        public Control.ControlCollection SharedControls
        {
            get
            {
                if (sharedControlsPage == null) SharedControlsPage = new UltraTabSharedControlsPage();
                return sharedControlsPage.Controls;
            }
        }

        public string ForceApplyResources { get; set; }

        public UltraTab ActiveTab
        {
            get { return (base.SelectedTab as UltraTabPageControl)?.Tab; }
            set { if (value != null && value.Visible) base.SelectedTab = value.TabPage; }
        }

        public new UltraTab SelectedTab
        {
            get { return ActiveTab; }
            set { ActiveTab = value; }
        }

        /// <summary>
        /// The margin, appearance, style, hot-tracking, image size, button style, orientation,
        /// padding and text orientation values below are only stored: nothing in this stub draws
        /// with them, so the tabs always look like a plain TabControl's, while the library's
        /// control paints its tab headers and client area from these settings and can place the
        /// tabs along any edge.
        /// </summary>
        public Margins TabPageMargins { get; } = new Margins(null);
        public Appearance ActiveTabAppearance { get; set; } = new Appearance();
        public Appearance ClientAreaAppearance { get; set; } = new Appearance();
        public Appearance HotTrackAppearance { get; set; } = new Appearance();
        public Appearance TabHeaderAreaAppearance { get; set; } = new Appearance();
        public Appearance Appearance { get; set; } = new Appearance();
        public int MinTabWidth { get; set; }
        public UltraTabControlStyle Style { get; set; }
        public DefaultableBoolean UseHotTracking { get; set; }
        public ViewStyle ViewStyle { get; set; }
        public Size ImageSize { get; set; }
        public UIElementButtonStyle TabButtonStyle { get; set; }
        public TabOrientation TabOrientation { get; set; }
        public Size TabPadding { get; set; }
        public TextOrientation TextOrientation { get; set; }

        public void BeginInit() { }

        public void EndInit() { SyncPages(); }

        protected override Control.ControlCollection CreateControlsInstance()
        {
            return new TabControlControls(this);
        }

        /// <summary>Makes the TabControl's pages the visible tabs' pages, in the tabs' order.</summary>
        internal void SyncPages()
        {
            syncing++;
            try
            {
                var wanted = tabs.Where(t => t.Visible).Select(t => t.TabPage).ToList();
                var current = TabPages.Cast<TabPage>().ToList();
                if (current.SequenceEqual(wanted)) return;
                var selected = base.SelectedTab;
                foreach (var page in current.Where(p => !wanted.Contains(p))) TabPages.Remove(page);
                for (var i = 0; i < wanted.Count; i++)
                {
                    var index = TabPages.IndexOf(wanted[i]);
                    if (index == i) continue;
                    if (index >= 0) TabPages.Remove(wanted[i]);
                    TabPages.Insert(i, wanted[i]);
                }
                if (selected != null && TabPages.Contains(selected)) base.SelectedTab = selected;
            }
            finally
            {
                syncing--;
            }
            CreateTabPageControls();
            ShowSharedControls();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            CreateTabPageControls();
        }

        /// <summary>
        /// Creates the pages of all tabs, hidden ones too, once the control is created (as Infragistics' control does, so
        /// the controls on them run their Load), not only when a page is first shown as the TabControl does.
        /// </summary>
        private void CreateTabPageControls()
        {
            var pages = tabs.Select(t => t.TabPage).Where(p => !p.Created).ToList();
            if (!Created || pages.Count == 0) return;
            syncing++;
            try
            {
                var selected = base.SelectedTab;
                foreach (var page in pages)
                {
                    var hidden = !TabPages.Contains(page);
                    if (hidden) TabPages.Add(page);
                    base.SelectedTab = page;
                    if (hidden) TabPages.Remove(page);
                }
                if (selected != null && TabPages.Contains(selected)) base.SelectedTab = selected;
            }
            finally
            {
                syncing--;
            }
        }

        private void ShowSharedControls()
        {
            var page = base.SelectedTab;
            if (sharedControlsPage == null || page == null || sharedControlsPage.Parent == page) return;
            sharedControlsPage.Dock = DockStyle.Fill;
            page.Controls.Add(sharedControlsPage);
            sharedControlsPage.SendToBack();
        }

        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            base.OnSelecting(e);
            if (syncing > 0 || e.Action != TabControlAction.Selecting) return;
            var tab = (e.TabPage as UltraTabPageControl)?.Tab;
            if (tab == null) return;
            var activeArgs = new ActiveTabChangingEventArgs(tab);
            ActiveTabChanging?.Invoke(this, activeArgs);
            var selectedArgs = new SelectedTabChangingEventArgs(tab) { Cancel = activeArgs.Cancel };
            if (!selectedArgs.Cancel) SelectedTabChanging?.Invoke(this, selectedArgs);
            e.Cancel = selectedArgs.Cancel;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            ShowSharedControls();
            if (syncing > 0) return;
            var tab = ActiveTab;
            ActiveTabChanged?.Invoke(this, new ActiveTabChangedEventArgs(tab));
            SelectedTabChanged?.Invoke(this, new SelectedTabChangedEventArgs(tab));
        }

        /// <summary>Keeps the shared controls page out of the tab pages and lets the tabs decide which pages show.</summary>
        private sealed class TabControlControls : TabControl.ControlCollection
        {
            private readonly UltraTabControl owner;

            public TabControlControls(UltraTabControl owner) : base(owner) { this.owner = owner; }

            public override void Add(Control value)
            {
                if (value is UltraTabSharedControlsPage shared)
                {
                    owner.sharedControlsPage = shared;
                    return;
                }
                if (value is UltraTabPageControl page && owner.syncing == 0 && !owner.tabs.Any(t => t.HasPage(page)))
                {
                    // The page shows once a tab names it.
                    return;
                }
                base.Add(value);
            }
        }
    }

    public class UltraTabsCollection : IEnumerable<UltraTab>
    {
        private readonly List<UltraTab> tabs = new List<UltraTab>();
        private readonly UltraTabControl owner;

        internal UltraTabsCollection(UltraTabControl owner) { this.owner = owner; }

        public int Count { get { return tabs.Count; } }
        public UltraTab this[int index] { get { return tabs[index]; } }
        public UltraTab this[string key] { get { return tabs.FirstOrDefault(t => t.Key == key); } }

        public UltraTab Add(string key, string text)
        {
            var tab = new UltraTab(key, text);
            Add(tab);
            return tab;
        }

        public UltraTab Add(string key) { return Add(key, key); }

        public int Add(UltraTab tab)
        {
            tab.Owner = owner;
            tabs.Add(tab);
            owner.SyncPages();
            return tabs.Count - 1;
        }

        public void AddRange(UltraTab[] newTabs)
        {
            foreach (var tab in newTabs)
            {
                tab.Owner = owner;
                tabs.Add(tab);
            }
            owner.SyncPages();
        }

        public void Insert(int index, UltraTab tab)
        {
            tab.Owner = owner;
            tabs.Insert(index, tab);
            owner.SyncPages();
        }

        public void Remove(UltraTab tab)
        {
            if (!tabs.Remove(tab)) return;
            owner.SyncPages();
            tab.Owner = null;
        }

        public void RemoveAt(int index) { Remove(tabs[index]); }

        public void Clear()
        {
            tabs.Clear();
            owner.SyncPages();
        }

        public bool Exists(string key) { return tabs.Any(t => t.Key == key); }

        public bool Contains(UltraTab tab) { return tabs.Contains(tab); }

        public int IndexOf(UltraTab tab) { return tabs.IndexOf(tab); }

        public IEnumerator<UltraTab> GetEnumerator() { return tabs.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class UltraTab
    {
        private UltraTabPageControl tabPage;
        private string text;
        private bool visible = true;

        public UltraTab() { }

        public UltraTab(string key, string text)
        {
            Key = key;
            Text = text;
        }

        internal UltraTabControl Owner { get; set; }
        public string Key { get; set; }
        public string ForceApplyResources { get; set; }
        public object Tag { get; set; }
        /// <summary>
        /// Only stored: a tab's own appearance never changes how its header is drawn here, while
        /// the library's control paints the header with it.
        /// </summary>
        public Appearance Appearance { get; set; } = new Appearance();
        public int Index { get { return Owner == null ? -1 : Owner.Tabs.IndexOf(this); } }
        /// <summary>
        /// Only stored: a tab with Enabled false still looks and behaves like any other tab here
        /// and can be clicked and selected, while the library's control draws it disabled and does
        /// not let the user activate it.
        /// </summary>
        public bool Enabled { get; set; } = true;

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                if (tabPage != null) tabPage.Text = value ?? string.Empty;
            }
        }

        public UltraTabPageControl TabPage
        {
            get
            {
                if (tabPage == null) TabPage = new UltraTabPageControl();
                return tabPage;
            }
            set
            {
                tabPage = value;
                if (tabPage == null) return;
                tabPage.Tab = this;
                if (text != null) tabPage.Text = text; else text = tabPage.Text;
                Owner?.SyncPages();
            }
        }

        internal bool HasPage(UltraTabPageControl page) { return tabPage == page; }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Owner?.SyncPages(); }
        }

        public bool Active
        {
            get { return Owner != null && Owner.ActiveTab == this; }
            set { if (value && Owner != null) Owner.ActiveTab = this; }
        }

        public bool Selected
        {
            get { return Active; }
            set { Active = value; }
        }
    }

    public class UltraTabPageControl : TabPage
    {
        public UltraTab Tab { get; internal set; }
    }

    public class UltraTabSharedControlsPage : Panel
    {
    }

    public class ActiveTabChangingEventArgs : CancelEventArgs
    {
        public ActiveTabChangingEventArgs(UltraTab tab) { Tab = tab; }
        public UltraTab Tab { get; }
    }

    public class ActiveTabChangedEventArgs : EventArgs
    {
        public ActiveTabChangedEventArgs(UltraTab tab) { Tab = tab; }
        public UltraTab Tab { get; }
    }

    public class SelectedTabChangingEventArgs : CancelEventArgs
    {
        public SelectedTabChangingEventArgs(UltraTab tab) { Tab = tab; }
        public UltraTab Tab { get; }
    }

    public class SelectedTabChangedEventArgs : EventArgs
    {
        public SelectedTabChangedEventArgs(UltraTab tab) { Tab = tab; }
        public UltraTab Tab { get; }
    }

    public delegate void ActiveTabChangingEventHandler(object sender, ActiveTabChangingEventArgs e);
    public delegate void ActiveTabChangedEventHandler(object sender, ActiveTabChangedEventArgs e);
    public delegate void SelectedTabChangingEventHandler(object sender, SelectedTabChangingEventArgs e);
    public delegate void SelectedTabChangedEventHandler(object sender, SelectedTabChangedEventArgs e);
}
