/*
 * Builds the right-click menu for an analog monitor group cameo. Menu returns null unless the
 * clicked control is a cameo showing AmgCameoContent whose hosted view model has a pane context.
 * Otherwise CreateMenu adds entries based on that pane's mode: sequence panes get playback and
 * unload commands, and live panes get a disconnect entry. Every menu ends with an entry that
 * disconnects all cameras of the monitor owning the pane. Each click handler calls the
 * MonitorGroupViewModel with the pane captured when the menu was built.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Ixdalin.Frontend.Framework.Wpf;
using Ixdalin.Vms.Client.Shared.StreamVisualization;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Shared.WebServices.Contracts.DecoderManagement;

using AmgStrings = Ixdalin.Vms.Frontend.OpClient.UiStrings.Amg;

namespace Ixdalin.Vms.OpClient.Amg
{
    public class AmgContextMenuProvider : IContextMenuProvider
    {
        public Menu Menu(IContext context)
        {
            // A null context, a control that is not a cameo and any other content type all lead to
            // no menu.
            if (!((context?.Control as ICameo)?.Content is AmgCameoContent amgCameoContent))
            {
                return null;
            }

            // The view model is read from the clicked cameo by walking
            // control to ElementHost to MGView to its DataContext; any missing link gives null.
            MonitorGroupViewModel monitorGroup = (((IVisualContent)amgCameoContent).Control.Controls
                    .Cast<Control>()
                    .OfType<ElementHost>()
                    .FirstOrDefault()
                    ?.Child as MGView)?
                .DataContext as MonitorGroupViewModel;

            // With no pane context there is nothing for the entries to act on, so no menu is
            // shown.
            if (monitorGroup?.PaneContext != null)
            {
                return CreateMenu(monitorGroup);
            }

            return null;
        }

        /// <summary>
        /// Adds a text item that runs the handler on click and is explicitly enabled.
        /// </summary>
        private void CreateContextMenuEntry(ContextMenu menu, string text, EventHandler handler)
        {
            MenuItem item = menu.MenuItems.Add(text);
            item.Click += handler;
            item.Enabled = true;
        }

        private Menu CreateMenu(MonitorGroupViewModel monitorGroup)
        {
            ContextMenu result = new ContextMenu();
            // The pane is read once here, so every handler acts on this pane even if the view
            // model's pane context changes later.
            MonitorPaneViewModel pane = monitorGroup.PaneContext;

            // Sequence mode gets six entries: pause, play forward, play backward, step forward,
            // step backward and unload.
            if (pane.Mode.Value == PaneMode.Sequence)
            {
                CreateContextMenuEntry(result, AmgStrings.Pause, (a, b) =>
                {
                    monitorGroup.ExecuteSequence(pane, SequenceCommand.Pause);
                });

                CreateContextMenuEntry(result, AmgStrings.PlayForward, (a, b) =>
                {
                    monitorGroup.ExecuteSequence(pane, SequenceCommand.PlayForward);
                });

                CreateContextMenuEntry(result, AmgStrings.PlayBackward, (a, b) =>
                {
                    monitorGroup.ExecuteSequence(pane, SequenceCommand.PlayBackward);
                });

                CreateContextMenuEntry(result, AmgStrings.StepForward, (a, b) =>
                {
                    monitorGroup.ExecuteSequence(pane, SequenceCommand.StepForward);
                });

                CreateContextMenuEntry(result, AmgStrings.StepBackward, (a, b) =>
                {
                    monitorGroup.ExecuteSequence(pane, SequenceCommand.StepBackward);
                });

                CreateContextMenuEntry(result, AmgStrings.UnloadSequence, (a, b) =>
                {
                    monitorGroup.UnloadSequence(pane);
                });
            }

            // This is a separate check rather than an else; a pane in any other mode gets neither
            // block, only the final entry.
            if (pane.Mode.Value == PaneMode.Live)
            {
                CreateContextMenuEntry(result, AmgStrings.LiveClearDisconnect, (a, b) =>
                {
                    monitorGroup.Disconnect(pane);
                });
            }

            // The owning monitor is found at click time: among monitors with non-null Panes,
            // exactly one must contain the pane, because Single throws when none or several match.
            CreateContextMenuEntry(result, AmgStrings.DisconnectAllCameras,
                (a, b) => monitorGroup.DisconnectAllCameras(
                    monitorGroup.Monitors.Where(m => m.Panes != null).
                        Single(m => m.Panes.Contains(pane))));

            return result;
        }
    }
}
