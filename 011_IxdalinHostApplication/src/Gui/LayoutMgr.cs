using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

using Infragistics.Win.UltraWinDock;

using Ixdalin.Collections.Generic;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Gui.Layout;
using Ixdalin.HostApplication.GuiHost;

namespace Ixdalin.HostApplication.Gui
{
    /// <summary>
    /// Builds the dock manager of one window from its layout. The root element (Layout) becomes the
    /// dock area; Group elements nest further groups and controls, their Style names the
    /// <see cref="ChildPaneStyle"/> (TabGroup when missing); each Control element becomes a pane
    /// holding the control the <see cref="IControlMgr"/> makes for its Type. All elements carry the
    /// standard attributes Name, Text, Size and MinSize; controls also DisplayName, ActiveImage,
    /// IdleImage (resource names), ContextRequired and the key lists Visible, Selected and
    /// SelectedAtStartup (see <see cref="StandardAttributes"/>).
    /// </summary>
    internal class LayoutMgr : ILayoutMgr
    {
        private const string LayoutElement = "Layout";
        private const string GroupElement = "Group";
        private const string ControlElement = "Control";

        private readonly UltraDockManager dockManager;
        private readonly MultiDictionary<Control, string, List<string>> visibleKey2Control = new MultiDictionary<Control, string, List<string>>();
        private readonly MultiDictionary<string, Control, List<Control>> selectedKey2Control = new MultiDictionary<string, Control, List<Control>>();
        private readonly MultiDictionary<string, Control, List<Control>> selectedAtStartupKey2Control = new MultiDictionary<string, Control, List<Control>>();

        public LayoutMgr(ContainerControl form, IGuiApplication application, IControlMgr controlMgr, bool isPowerViewerConfiguration, XmlReader layout, object context)
        {
            dockManager = ControlLayoutFactory.CreateUltraDockManager(form);

            // The reader may stand before the root element or on it.
            layout.MoveToContent();
            var groups = new Stack<DockableGroupPane>();
            do
            {
                if (layout.NodeType == XmlNodeType.EndElement && layout.Name != ControlElement)
                {
                    groups.Pop();
                }
                else if (layout.NodeType == XmlNodeType.Element)
                {
                    var attributes = new StandardAttributes(layout);
                    switch (layout.Name)
                    {
                        case LayoutElement when groups.Count == 0:
                            var dockArea = new DockAreaPane(DockedLocation.DockedTop, attributes.Name ?? LayoutElement) { ChildPaneStyle = GetStyle(layout) };
                            dockManager.DockAreas.Add(dockArea);
                            Push(groups, dockArea, layout);
                            break;
                        case GroupElement when groups.Count > 0:
                            var group = ControlLayoutFactory.CreateDockableGroupPane(attributes, GetStyle(layout));
                            groups.Peek().Panes.Add(group);
                            Push(groups, group, layout);
                            break;
                        case ControlElement when groups.Count > 0:
                            groups.Peek().Panes.Add(ControlLayoutFactory.CreateDockableControlPane(attributes,
                                                                                                    layout,
                                                                                                    controlMgr,
                                                                                                    visibleKey2Control,
                                                                                                    selectedKey2Control,
                                                                                                    selectedAtStartupKey2Control,
                                                                                                    context));
                            break;
                        default:
                            throw new LayoutException($"LayoutMgr: unexpected element {layout.Name}");
                    }
                }
            }
            while (groups.Count > 0 && layout.Read());
        }

        public void Dispose()
        {
            dockManager.Dispose();
        }

        private static void Push(Stack<DockableGroupPane> groups, DockableGroupPane group, XmlReader layout)
        {
            // An empty element has no end element that would take it off again.
            if (!layout.IsEmptyElement)
            {
                groups.Push(group);
            }
        }

        private static ChildPaneStyle GetStyle(XmlReader layout)
        {
            var style = layout["Style"];
            return string.IsNullOrEmpty(style) ? ChildPaneStyle.TabGroup : (ChildPaneStyle)Enum.Parse(typeof(ChildPaneStyle), style);
        }
    }
}
