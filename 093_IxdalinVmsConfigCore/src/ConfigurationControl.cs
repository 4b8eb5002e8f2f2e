using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Controls;
using Ixdalin.HostApplication.Api;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Filter;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using ObjectRepository;
using ObjectRepository.Vms;
using Appearance = Ixdalin.HostApplication.Api.Appearance;

namespace Ixdalin.Vms.Config.Core
{
    /// <summary>
    /// Base of a configuration page. The host shows each page in a tab (ConfigTabUltraButton),
    /// activates and deactivates it when the tab changes, and shows its toolbar buttons with the
    /// Accept and Cancel buttons, which call OnAccept and OnCancel. Accept is enabled while the
    /// page has unsaved changes (SetRepositoryDirty).
    /// </summary>
    public class ConfigurationControl : UserControl
    {
        private readonly List<Tool> tools = new List<Tool>();
        private FilterTextBox filterTextBox;

        public ConfigurationControl()
        {
            ConfigurationControl_Fill_Panel = new Panel { Dock = DockStyle.Fill };
            Controls.Add(ConfigurationControl_Fill_Panel);
            AcceptTool = new Tool(Resources.Accept, null, delegate { OnAccept(); });
            CancelTool = new Tool(Resources.Cancel, null, delegate { OnCancel(); });
            SetRepositoryClean();
        }

        protected internal virtual string Title
        {
            get { return Name; }
        }

        protected internal virtual Bitmap ActiveBitmap
        {
            get { return null; }
        }

        protected internal virtual Bitmap InactiveBitmap
        {
            get { return null; }
        }

        protected virtual Guid HelpId
        {
            get { return Guid.Empty; }
        }

        private ObjectBroker objectBroker;

        /// <summary>
        /// The configuration the page edits: the logged-on configuration unless the page sets another.
        /// </summary>
        protected ObjectBroker ObjectBroker
        {
            get { return objectBroker ?? ObjectRepositoryAccess.Latest; }
            set { objectBroker = value; }
        }

        /// <summary>
        /// The page's content area.
        /// </summary>
        protected Panel ConfigurationControl_Fill_Panel { get; private set; }

        protected internal Tool AcceptTool { get; private set; }

        protected internal Tool CancelTool { get; private set; }

        /// <summary>
        /// The page's filter box, shown in the toolbar while the page has enabled it.
        /// </summary>
        protected internal FilterTextBox FilterTextBox
        {
            get
            {
                if (filterTextBox == null)
                {
                    filterTextBox = new FilterTextBox { Enabled = false, FilterFactory = FilterFactory, RecentList = FilterTextBoxRecentList };
                }
                return filterTextBox;
            }
        }

        /// <summary>
        /// The filter factory and the recent texts all filter boxes of the config client share (its wiring).
        /// </summary>
        protected IFilterFactory FilterFactory
        {
            get { return ServiceProvider.GetObject<IFilterFactory>("FilterFactory"); }
        }

        protected IList<string> FilterTextBoxRecentList
        {
            get { return ServiceProvider.GetObject<IList<string>>("FilterTextBoxRecentList"); }
        }

        /// <summary>
        /// The page's own toolbar buttons, in the order added.
        /// </summary>
        internal IList<Tool> Tools
        {
            get { return tools; }
        }

        protected Tool AddToolbarButton(string caption, Bitmap bmp, EventHandler clickHandler)
        {
            Tool tool = new Tool(caption, bmp, clickHandler);
            tools.Add(tool);
            return tool;
        }

        /// <summary>
        /// A toolbar button of a permission area: disabled while the area is restricted for the user.
        /// </summary>
        protected Tool AddToolbarButton(string caption, Bitmap bmp, EventHandler clickHandler, AreasEnum area)
        {
            Tool tool = AddToolbarButton(caption, bmp, clickHandler);
            tool.Enabled = !ServiceProvider.GetObject<IPermissionsService>().IsRestricted(area);
            return tool;
        }

        /// <summary>
        /// Adds a toolbar button of a permission area, shown in the given style.
        /// </summary>
        protected Tool AddToolbarButton(string caption, Bitmap bmp, EventHandler clickHandler, AreasEnum area, ToolStyle style)
        {
            Tool tool = AddToolbarButton(caption, bmp, clickHandler, area);
            tool.Button.DisplayStyle = style.DisplayStyle == DisplayStyle.Image && bmp != null ? ToolStripItemDisplayStyle.Image : style.DisplayStyle == DisplayStyle.Text ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.ImageAndText;
            return tool;
        }

        /// <summary>
        /// The control an editor of the page shows in place of the page's filter box; null while the filter box is shown.
        /// </summary>
        protected internal Control FilterTextBoxToolControl { get; private set; }

        protected void SetFilterTextBoxToolControl(Control control)
        {
            FilterTextBoxToolControl = control;
        }

        protected void ResetFilterTextBoxControl()
        {
            FilterTextBoxToolControl = null;
        }

        /// <summary>
        /// Enables Accept and Cancel while the configuration holds changes that are not saved, disables them otherwise.
        /// </summary>
        protected void UpdateRepositoryDirty()
        {
            if (ObjectBroker != null && ObjectBroker.Transaction.IsDirty)
            {
                SetRepositoryDirty();
            }
            else
            {
                SetRepositoryClean();
            }
        }

        /// <summary>
        /// True while the configuration client holds a connection to the central server's repository.
        /// </summary>
        protected bool IsServerAvailable()
        {
            return ObjectRepositoryAccess.RemoteProvider != null;
        }

        /// <summary>
        /// Saves the changes of the configuration to the central server.
        /// </summary>
        protected void SubmitRepository()
        {
            ObjectRepositoryAccess.Commit();
        }

        /// <summary>
        /// Drops the changes made since the last save.
        /// </summary>
        protected void RejectRepository()
        {
            ObjectRepositoryAccess.Invalidate();
        }

        /// <summary>
        /// Hands the edits of the page's view models to the configuration before it is saved; none by default.
        /// </summary>
        protected virtual void AcceptChangesOfViewModels()
        {
        }

        /// <summary>
        /// Drops the edits of the page's view models; none by default.
        /// </summary>
        protected virtual void RejectChangesOfViewModels()
        {
        }

        /// <summary>
        /// Asks whether the page's unsaved changes are saved: Yes saves (OnAccept), No drops them (OnCancel), both
        /// true; Cancel keeps them and gives false. Without changes it asks nothing.
        /// </summary>
        protected bool AskAndSaveOrCancel()
        {
            if (!AcceptTool.Enabled)
            {
                return true;
            }

            switch (Ixdalin.HostApplication.GuiHost.MessageBox.Show(Resources.SaveChanges, Title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
            {
                case DialogResult.Yes:
                    OnAccept();
                    return true;
                case DialogResult.No:
                    OnCancel();
                    return true;
                default:
                    return false;
            }
        }

        protected void SetRepositoryDirty()
        {
            AcceptTool.Enabled = true;
            CancelTool.Enabled = true;
        }

        protected void SetRepositoryClean()
        {
            AcceptTool.Enabled = false;
            CancelTool.Enabled = false;
        }

        internal void Activate(ConfigurationControl lastActiveConfig)
        {
            OnActivate(lastActiveConfig);
            System.Windows.Forms.Application.Idle += OnApplicationIdle;
        }

        /// <summary>
        /// Changes the page's extensions make to the configuration (a device added by a menu, a node renamed)
        /// enable Accept and Cancel once the GUI is idle.
        /// </summary>
        private void OnApplicationIdle(object sender, EventArgs e)
        {
            if (!AcceptTool.Enabled && ObjectBroker != null && ObjectBroker.Transaction.IsDirty)
            {
                SetRepositoryDirty();
            }
        }

        /// <summary>
        /// False when the page refuses to be left.
        /// </summary>
        internal bool DeActivate(bool applicationShutdown)
        {
            if (!OnRequestDeActivate(applicationShutdown))
            {
                return false;
            }
            OnDeActivate();
            System.Windows.Forms.Application.Idle -= OnApplicationIdle;
            return true;
        }

        protected virtual void OnAccept()
        {
        }

        protected virtual void OnCancel()
        {
        }

        protected virtual void OnActivate(ConfigurationControl lastActiveConfig)
        {
        }

        protected virtual void OnDeActivate()
        {
        }

        protected virtual bool OnRequestDeActivate(bool applicationShutdown)
        {
            return true;
        }

        protected virtual void OnAppearanceChanged(Appearance appearance)
        {
        }

        public virtual void OnReActivate()
        {
        }

        public virtual void LeaveControl()
        {
        }

        /// <summary>
        /// Called on every page after the configuration has been activated.
        /// </summary>
        public virtual void ConfigActivationFinished()
        {
        }

        /// <summary>
        /// Asks the page to save its pending changes (AskAndSaveOrCancel); false when they were kept unsaved.
        /// </summary>
        public virtual bool RequestSaveData()
        {
            return AskAndSaveOrCancel();
        }
    }
}
