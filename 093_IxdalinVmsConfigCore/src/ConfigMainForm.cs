using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Config.Core
{
    /// <summary>
    /// The configuration client's main window: one tab button per published page, the active
    /// page's toolbar with Save and Undo, the Activate button, and the active page below.
    /// </summary>
    public class ConfigMainForm : Form
    {
        private readonly FlowLayoutPanel tabPanel = new FlowLayoutPanel { Dock = DockStyle.Top, Height = ConfigTabUltraButton.ButtonsHeight + 6 };
        private readonly ToolStrip toolbar = new ToolStrip { Dock = DockStyle.Top };
        private readonly Panel pagePanel = new Panel { Dock = DockStyle.Fill };
        private readonly Dictionary<string, ConfigurationControl> pages = new Dictionary<string, ConfigurationControl>();
        private ConfigurationControl activePage;
        private ConfigTabUltraButton activeButton;
        private readonly Tool activateTool;
        private readonly HashSet<ConfigurationControl> loadedPages = new HashSet<ConfigurationControl>();
        private readonly ToolStripDropDownButton commandsButton = new ToolStripDropDownButton(Resources.Tools);

        public ConfigMainForm(string title, IEnumerable<ConfigurationControl> configurationControls)
        {
            Text = title;
            Width = 1024;
            Height = 768;
            Controls.Add(pagePanel);
            Controls.Add(toolbar);
            Controls.Add(tabPanel);
            activateTool = new Tool(Resources.Activate, null, delegate { ActivateConfiguration(); });
            commandsButton.DropDownOpening += delegate { FillCommands(); };
            foreach (ConfigurationControl ctrl in configurationControls)
            {
                string key = pages.Count.ToString();
                pages.Add(key, ctrl);
                tabPanel.Controls.Add(new ConfigTabUltraButton(key, ctrl, OnTabClick));
            }
        }

        /// <summary>
        /// Shows the first page once the window is made, so the page is loaded (its own OnLoad has run) before it is
        /// activated.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (tabPanel.Controls.Count > 0)
            {
                SelectTab((ConfigTabUltraButton)tabPanel.Controls[0]);
            }
        }

        /// <summary>
        /// The page shown now; null when no extension published one.
        /// </summary>
        public ConfigurationControl ActivePage
        {
            get { return activePage; }
        }

        /// <summary>
        /// Saves the active page's changes as the page asks (RequestSaveData), makes the saved configuration the
        /// current one under the logged-on user and tells every page that has been shown (a page sets itself up when it
        /// is loaded, e.g. 090's event tree). False when the page's changes were kept unsaved.
        /// </summary>
        public bool ActivateConfiguration()
        {
            if (activePage != null && !activePage.RequestSaveData())
            {
                return false;
            }
            string user = ObjectRepositoryAccess.RepositoryService.Username;
            ObjectRepositoryAccess.SetCurrentConfig(user, ObjectRepositoryAccess.RemoteVersion);
            ObjectRepositoryAccess.ResetActivationRequest(user);
            foreach (ConfigurationControl page in pages.Values)
            {
                if (loadedPages.Contains(page))
                {
                    page.ConfigActivationFinished();
                }
            }
            return true;
        }

        /// <summary>
        /// The window closes once the active page's changes are saved or dropped as the page asks and the page lets go.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (activePage != null && (!activePage.RequestSaveData() || !activePage.DeActivate(true)))
            {
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Lists the commands the extensions registered with the host (e.g. 092's "ExportBISConfiguration"); a click runs one.
        /// </summary>
        private void FillCommands()
        {
            commandsButton.DropDownItems.Clear();
            foreach (Ixdalin.HostApplication.Api.ICommand command in (System.Collections.IEnumerable)Ixdalin.HostApplication.GuiHost.GuiHost.CommandMgr)
            {
                Ixdalin.HostApplication.Api.ICommand cmd = command;
                commandsButton.DropDownItems.Add(cmd.Name, null, delegate { cmd.Execute(); });
            }
        }

        private void OnTabClick(object sender, EventArgs e)
        {
            ConfigTabUltraButton button = (ConfigTabUltraButton)sender;
            if (button != activeButton && (activePage == null || activePage.DeActivate(false)))
            {
                SelectTab(button);
            }
        }

        private void SelectTab(ConfigTabUltraButton button)
        {
            ConfigurationControl lastPage = activePage;
            if (activeButton != null)
            {
                activeButton.SetPassiveAppearance(lastPage);
            }
            activeButton = button;
            activePage = pages[(string)button.Tag];
            button.SetActiveAppearance(activePage);

            // The page is shown first: pages add their toolbar buttons when they load (090's events page).
            pagePanel.Controls.Clear();
            activePage.Dock = DockStyle.Fill;
            pagePanel.Controls.Add(activePage);
            loadedPages.Add(activePage);
            toolbar.Items.Clear();
            foreach (Tool tool in activePage.Tools)
            {
                if (tool.IsFirstInGroup)
                {
                    toolbar.Items.Add(new ToolStripSeparator());
                }
                toolbar.Items.Add(tool.Button);
            }
            toolbar.Items.Add(new ToolStripSeparator());
            toolbar.Items.Add(activePage.AcceptTool.Button);
            toolbar.Items.Add(activePage.CancelTool.Button);
            toolbar.Items.Add(activateTool.Button);
            toolbar.Items.Add(commandsButton);
            if (activePage.FilterTextBox.Enabled)
            {
                toolbar.Items.Add(new ToolStripControlHost(activePage.FilterTextBox));
            }

            activePage.Activate(lastPage);
        }
    }
}
