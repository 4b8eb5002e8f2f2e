/*
 * Builds the Infragistics docking pieces that a window layout is assembled from: a dock manager
 * hosted in a container, control panes and group panes. Each pane's Tag holds a PaneTagData
 * carrying the pane's name. CreateDockableControlPane reads one layout element through the
 * XmlReader and asks the control manager for the control. It then records which keys make that
 * control visible, selected or selected at startup in three maps that the caller owns. This code
 * only appends to those maps.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Ixdalin.Controls.EventItemBasedComboBox;
using Ixdalin.Utilities;

using ObjectRepository.Packages.MonitorLayout;

using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinDock;

using Ixdalin.Resources;
using ImageResource = Ixdalin.Resources.ImageResource;

namespace Ixdalin.HostApplication.Gui
{
    internal static class ControlLayoutFactory
    {
        /// <summary>
        /// Configures the manager between BeginInit and EndInit and returns it. Its
        /// DefaultPaneSettings lock every pane in place: no closing, pinning, dragging, floating or
        /// docking to any side or as a tab, no caption, and double-clicking does nothing.
        /// </summary>
        internal static UltraDockManager CreateUltraDockManager(ContainerControl containerControl)
        {
            // NOTE: the 'millions of lines of white space' are simple about the sheer amount 
            //       of tedious configuration work to be done on the dockmanger ...
            var ultraDockManager = new UltraDockManager();

            // BeginInit and EndInit bracket the assignments below, so the manager takes them in as
            // one initialization batch.
            ultraDockManager.BeginInit();

            ultraDockManager.WindowStyle  = Infragistics.Win.UltraWinDock.WindowStyle.Office2007;
            ultraDockManager.CaptionButtonStyle = Infragistics.Win.UIElementButtonStyle.Office2003ToolbarButton;
            ultraDockManager.ShowMenuButton = Infragistics.Win.DefaultableBoolean.True;
            ultraDockManager.UnpinnedTabStyle = Infragistics.Win.UltraWinTabs.TabStyle.Office2007Ribbon;
            ultraDockManager.BorderStyleUnpinnedTabArea = Infragistics.Win.UIElementBorderStyle.Raised;
            // FillContainer together with HostControl makes the dock areas fill the container
            // passed in.
            ultraDockManager.LayoutStyle = Infragistics.Win.UltraWinDock.DockAreaLayoutStyle.FillContainer;
            ultraDockManager.HostControl = containerControl;
            // Tab images are laid out at 38 by 40 pixels.
            ultraDockManager.ImageSizeTab = new Size(38, 40);

            // NOTE: disable MS context menus for powerviewer (only Infragistics)
            ultraDockManager.UseDefaultContextMenus = false;

            var panelSetting = ultraDockManager.DefaultPaneSettings;

            panelSetting.AllowClose = Infragistics.Win.DefaultableBoolean.False;
            panelSetting.AllowDragging = Infragistics.Win.DefaultableBoolean.False;
            panelSetting.AllowPin = Infragistics.Win.DefaultableBoolean.False;
            panelSetting.DoubleClickAction = Infragistics.Win.UltraWinDock.PaneDoubleClickAction.None;

            panelSetting.AllowDragging = Infragistics.Win.DefaultableBoolean.False;
            panelSetting.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
            panelSetting.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
            panelSetting.AllowDockBottom = Infragistics.Win.DefaultableBoolean.False;
            panelSetting.AllowDockLeft = Infragistics.Win.DefaultableBoolean.False;
            panelSetting.AllowDockRight = Infragistics.Win.DefaultableBoolean.False;
            panelSetting.AllowDockTop = Infragistics.Win.DefaultableBoolean.False;
            panelSetting.ShowCaption = Infragistics.Win.DefaultableBoolean.False;

            ultraDockManager.EndInit();

            return ultraDockManager;
        }

        /// <summary>
        /// This reads the Type, ActiveImage, IdleImage and DisplayName attributes of the current
        /// element. A missing or empty Type throws ArgumentException. An unregistered type, or one
        /// whose factory can't make its control, returns the pane without a control.
        /// </summary>
        internal static DockableControlPane CreateDockableControlPane(IStandardAttributes             attribute,
                                                                      System.Xml.XmlReader            xmlReader,
                                                                      Ixdalin.HostApplication.Api.IControlMgr            controlMgr,
                                                                      Ixdalin.Collections.Generic.MultiDictionary<Control, string, System.Collections.Generic.List<string>>                              visibleKey2Control,
                                                                      Ixdalin.Collections.Generic.MultiDictionary<string, Control, System.Collections.Generic.List<Control>> selectedKey2Control,
                                                                      Ixdalin.Collections.Generic.MultiDictionary<string, Control, System.Collections.Generic.List<Control>> selectedAtStartupKey2Control,
                                                                      object                          context)
        {
            // The pane is built and sized before the Type check, but a missing Type throws and the
            // pane is discarded.
            var dockableControlPane = new DockableControlPane(attribute.Name);
            dockableControlPane.Tag = new PaneTagData(attribute.Name);
            dockableControlPane.Size = attribute.Size;
            dockableControlPane.MinimumSize = attribute.MinSize;

            // An empty Type attribute counts the same as an absent one; both throw.
            var type = xmlReader["Type"];
            if (type == null || type == "")
            {
                throw new ArgumentException("LayoutMgr: Missing type for Control");
            }

            var iconResource = xmlReader["ActiveImage"];
            // Each image is optional. A missing or empty resource name gives a null image, and a
            // missing DisplayName gives an empty string rather than null.
            var activeImage = !string.IsNullOrEmpty(iconResource) ? new ImageResource(iconResource).Value : null;
            var iconResourceIdle = xmlReader["IdleImage"];
            var idleImage = !string.IsNullOrEmpty(iconResourceIdle)? new ImageResource(iconResourceIdle).Value : null;
            var textResource = xmlReader["DisplayName"];
            var text = !string.IsNullOrEmpty(textResource) ? new StringResource(textResource).Value : string.Empty;

            // A tab tooltip is set only when an active image exists. Without a DisplayName, the
            // tooltip is the empty string.
            if (activeImage != null)
            {
                dockableControlPane.ToolTipTab = text;
            }

            // For an unregistered type, everything below is skipped. The pane comes back with no
            // control, no images and no Text set here, and none of the maps changes.
            if (controlMgr.IsRegistered(type))
            {
                Control control;
                try
                {
                    // The context reaches only controls whose attributes say they require it;
                    // every other control gets null.
                    control = controlMgr.Make(xmlReader["Type"],
                                              attribute.Name,
                                              attribute.ContextRequired ? context : null);
                }
                catch (ControlMgr.ControlCreationException)
                {
                    // The factory can't make its control (e.g. the user may not see it): the pane stays empty.
                    return dockableControlPane;
                }

                dockableControlPane.Control = control;

                foreach (var vis in attribute.Visible)
                {
                    // NOTE: there are 0-n Visible-sections ...
                    visibleKey2Control.Add(control, vis);
                }

                // Selected and SelectedAtStartup keys map to controls, so one key can gather
                // controls from several panes. The visible map is keyed the other way round, by
                // control.
                foreach (var sel in attribute.Selected)
                {
                    selectedKey2Control.Add(sel, control);
                }

                foreach (var sel in attribute.SelectedAtStartup)
                {
                    selectedAtStartupKey2Control.Add(sel, control);
                }

                // A control that the manager hands back invisible starts with its pane closed.
                dockableControlPane.Closed = !dockableControlPane.Control.Visible;
                dockableControlPane.Control.Text = !string.IsNullOrEmpty(text) ? text : string.Empty;

                var visTab = dockableControlPane.Control as Ixdalin.HostApplication.Api.Support.IOptionalVisibility;
                if (visTab != null)
                {
                    // For controls implementing IOptionalVisibility, every later OnStateChanged
                    // sets Closed from the tab's Visible flag. The handler captures this pane and
                    // is not detached here.
                    visTab.OnStateChanged += (sender, tab) => dockableControlPane.Closed = !tab.Visible;
                }

                // The selected tab shows the active image and the other tabs show the idle one;
                // either may be null.
                dockableControlPane.Settings.SelectedTabAppearance.Image = activeImage;
                dockableControlPane.Settings.Appearance.Image            = idleImage;
                // The caption is blanked only when both image resource names are given. For
                // example, ActiveImage and IdleImage both set gives empty Text, while ActiveImage
                // alone keeps attribute.Text. The test looks at the names, not at whether the
                // images loaded.
                dockableControlPane.Text = !string.IsNullOrEmpty(iconResource) && !string.IsNullOrEmpty(iconResourceIdle) ? string.Empty : attribute.Text;
            }
            
            return dockableControlPane;
        }
        /// <summary>
        /// Builds a group pane from the same attribute fields as a control pane, with the caller
        /// choosing how child panes are arranged. It reads no XML and adds no control.
        /// </summary>
        internal static DockableGroupPane CreateDockableGroupPane(IStandardAttributes attribute,
                                                                  ChildPaneStyle      style)
        {
            var dockableGroupPane = new DockableGroupPane(attribute.Name);

            dockableGroupPane.ChildPaneStyle = style;
            dockableGroupPane.Size = attribute.Size;
            dockableGroupPane.MinimumSize = attribute.MinSize;
            dockableGroupPane.Text = attribute.Text;
            dockableGroupPane.Tag = new PaneTagData(attribute.Name);

            return dockableGroupPane;
        }

    }
}
