/*
 * Hosts an injected IRecordingSettingView inside a ConfigurationControl page and exposes that page
 * to outside code through IConfigControl. The constructor docks the view's control into the fill
 * panel and sets up the filter text box, whose changes are passed on to
 * IConfigControl.FilterChanged subscribers. Each lifecycle override from the base class raises a
 * private event, and outside code subscribes to those events through explicit interface accessors.
 * Accept raises beforeAccept, commits the view models, submits the repository only if the server
 * is reachable, and then raises afterAccept.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
using Ixdalin.Vms.Config.Core;
using Ixdalin.Vms.Filter;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using Ixdalin.Vms.Shared.PowerViewer;

namespace Ixdalin.Vms.Config
{
    [VisibleInPowerViewer(true)]
    internal class RecordingSettingConfigControl : ConfigurationControl, IConfigControl
    {
        /// <summary>
        /// The view's Control fills the page, and its IsPowerViewerMode flag chooses the title.
        /// </summary>
        private readonly IRecordingSettingView userControl;

        public RecordingSettingConfigControl(IRecordingSettingView userControl)
        {
            this.userControl = userControl;
            InsertUserControl();
            FilterTextBox.Enabled = true;
            FilterTextBox.NullText = Resource.SearchForCameras;
            FilterTextBox.FilterChanged += OnFilterChanged;
            FilterTextBox.ResetSize();
            AreaServiceAccessor.SetArea(AreasEnum.CctvOverviewArea, FilterTextBox);
        }

        private void OnFilterChanged(object sender, FilterChangedEventArgs e)
        {
            // With no subscribers the filter change is dropped; otherwise the original sender and
            // arguments pass through unchanged.
            if (filterChanged != null)
            {
                filterChanged(sender, e);
            }
        }

        private void InsertUserControl()
        {
            // Fill docking makes the view take up the whole panel and resize along with it.
            userControl.Control.Dock = DockStyle.Fill;
            ConfigurationControl_Fill_Panel.Controls.Add(userControl.Control);
        }

        /// <summary>
        /// Lets interface callers reach the base class's toolbar method.
        /// </summary>
        Tool IConfigControl.AddToolbarButton(string caption, Bitmap bmp, EventHandler clickHandler)
        {
            return AddToolbarButton(caption, bmp, clickHandler);
        }

        /// <summary>
        /// Marks the repository dirty through the base class; this method does not change any
        /// button directly.
        /// </summary>
        public void EnableAcceptButton()
        {
            SetRepositoryDirty();
        }

        public void ClearFilter()
        {
            FilterTextBox.StopFiltering();
        }

        protected override string Title
        {
            get
            {
                // The title is evaluated on every read, so it follows the view's current mode.
                return userControl.IsPowerViewerMode ? Resource.PowerViewerTitle : Resource.Title;
            }
        }
        
        protected override Bitmap ActiveBitmap
        {
            get
            {
                return Resource.MainCameraSettings_40;
            }
        }

        protected override Bitmap InactiveBitmap
        {
            get
            {
                return Resource.MainCameraSettings_40_i;
            }
        }
        
        protected override Guid HelpId
        {
            get
            {
                // A new Guid is parsed from the same constant on every read, so all reads compare
                // equal.
                return new Guid("{B07AA29E-2EB6-4974-B8E5-5AF449903E5F}");
            }
        }

        /// <summary>
        /// These explicit interface members forward to the protected overrides, so the base class
        /// and interface callers see the same values.
        /// </summary>
        string IConfigControl.Title
        {
            get
            {
                return Title;
            }
        }

        Bitmap IConfigControl.ActiveBitmap
        {
            get
            {
                return ActiveBitmap;
            }
        }

        Bitmap IConfigControl.InactiveBitmap
        {
            get
            {
                return InactiveBitmap;
            }
        }

        Guid IConfigControl.HelpId
        {
            get
            {
                return HelpId;
            }
        }

        /// <summary>
        /// Each lifecycle event has a private backing field, so only this class can raise it, while
        /// subscribers attach through the IConfigControl accessors.
        /// </summary>
        private event EventHandler activate;
        event EventHandler IConfigControl.Activate
        {
            add
            {
                activate += value;
            }
            remove
            {
                activate -= value;
            }
        }

        private event EventHandler deActivate;
        event EventHandler IConfigControl.DeActivate
        {
            add
            {
                deActivate += value;
            }
            remove
            {
                deActivate -= value;
            }
        }

        private event EventHandler beforeAccept;
        event EventHandler IConfigControl.BeforeAccept
        {
            add
            {
                beforeAccept += value;
            }
            remove
            {
                beforeAccept -= value;
            }
        }

        private event EventHandler afterAccept;
        event EventHandler IConfigControl.AfterAccept
        {
            add
            {
                afterAccept += value;
            }
            remove
            {
                afterAccept -= value;
            }
        }
        
        private event EventHandler cancel;
        event EventHandler IConfigControl.Cancel
        {
            add
            {
                cancel += value;
            }
            remove
            {
                cancel -= value;
            }
        }

        private event EventHandler<FilterChangedEventArgs> filterChanged;
        event EventHandler<FilterChangedEventArgs> IConfigControl.FilterChanged
        {
            add
            {
                filterChanged += value;
            }
            remove
            {
                filterChanged -= value;
            }
        }

        protected override void OnActivate(ConfigurationControl lastActiveConfig)
        {
            if (activate != null)
            {
                // The sender is the previously active page, not this control, and the event
                // arguments are null.
                activate(lastActiveConfig, null);
            }
        }

        protected override void OnDeActivate()
        {
            if (deActivate != null)
            {
                deActivate(this, null);
            }
        }

        protected override void OnAccept()
        {
            // When the Accept tool is disabled, the method returns before raising any event or
            // submitting anything.
            if (!AcceptTool.Enabled)
            {
                return;
            }

            if (beforeAccept != null)
            {
                beforeAccept(this, null);
            }

            // View model changes are committed even if the server is unreachable; in that case the
            // repository is neither submitted nor marked clean, but afterAccept is still raised.
            AcceptChangesOfViewModels();
            if (IsServerAvailable())
            {
                SubmitRepository();
                SetRepositoryClean();
            }

            if (afterAccept != null)
            {
                afterAccept(this, null);
            }
        }

        protected override void OnCancel()
        {
            // Repository changes are rejected before the view models are reverted, and the cancel
            // event is raised last.
            RejectRepository();
            RejectChangesOfViewModels();

            if (cancel != null)
            {
                cancel(this, null);
            }
        }
    }
}
