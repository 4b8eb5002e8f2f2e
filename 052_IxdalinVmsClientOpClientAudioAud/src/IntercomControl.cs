/*
 * Implements a toolbar button that raises Switched with On when the left mouse button goes down on
 * it, and with Off when that button comes up. Each instance registers itself with the shared
 * IntercomControlService in its constructor, and that service relays every switch to its own
 * listeners. The mouse handlers set the IsPressed and IsHovered flags and call Invalidate, and
 * OnPaint reads those flags to pick the pressed, hover, normal or disabled image. A tooltip is
 * shown below the cursor while no mouse button is held, and it is hidden on press or on leave.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;
using Infragistics.Win;
using log4net;

namespace Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom.UI
{
    public sealed class IntercomControl : IxdalinControl, IIntercomButton
    {
        private readonly ILog logger = LogManager.GetLogger(typeof(IntercomControl));

        /// <summary>
        /// Set by MouseDown and MouseUp, and read by OnPaint and by the State getter.
        /// </summary>
        private bool IsPressed;
        /// <summary>
        /// Set by MouseHover and MouseLeave, and read only by OnPaint.
        /// </summary>
        private bool IsHovered;
        private readonly Infragistics.Win.ToolTip tip;

        public IntercomControl()
        {
            if (!IntercomControlService.Instance.IsIntercomAvailable()) return; // Otherwise control might be included in toolbox

            // Registration comes before the mouse handlers are wired, so the service is already
            // subscribed to Switched before any press can happen.
            IntercomControlService.Instance.RegisterIntercomControl(this);

            InitializeComponent();
            // UserPaint with AllPaintingInWmPaint leaves all drawing to OnPaint, and
            // SupportsTransparentBackColor is what allows the Transparent BackColor set on the
            // next line.
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, true);
            this.BackColor = Color.Transparent;
            this.MouseMove += new MouseEventHandler(this.IntercomControl_MouseMove);
            this.MouseDown += new MouseEventHandler(this.IntercomControl_MouseDown);
            MouseUp += new MouseEventHandler(IntercomControl_MouseUp);
            MouseHover += new EventHandler(IntercomControl_MouseHover);
            MouseLeave += new EventHandler(IntercomControl_MouseLeave);
            // OnPaint draws each image at the origin without scaling it to this size.
            Size = new Size(32, 24);
            tip = new Infragistics.Win.ToolTip(this) { InitialDelay = 200/*ms*/};
            tip.ToolTipText = Resources.IntercomToolTip;
        }

        public override void OnAppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance)
        {
            base.OnAppearanceChanged(appearance);
            // Passes the host appearance on to the tooltip so that it matches the control.
            appearance.ApplyTo(tip);
        }

        void IntercomControl_MouseLeave(object sender, EventArgs e)
        {
            IsHovered = false;
            Invalidate();
            tip.Hide();
        }

        void IntercomControl_MouseHover(object sender, EventArgs e)
        {
            IsHovered = true;
            Invalidate();
        }

        void IntercomControl_MouseUp(object sender, MouseEventArgs e)
        {
            // Only the left button switches the intercom, and any other button is ignored.
            if (e.Button != MouseButtons.Left) return;
            try
            {
                logger.Debug("IntercomControl_MouseUp");
                // Off is raised while IsPressed is still true, so a handler that reads State
                // during this event still gets On.
                if (InnerSwitched != null)
                {
                    InnerSwitched(this, new IntercomEventArgs(IntercomState.Off));
                }
                IsPressed = false;
                Invalidate();
            }
            catch (Exception ex)
            {
                // A handler that throws is logged here, and the lines after the raise are skipped,
                // so IsPressed keeps its value and no repaint is requested.
                logger.Error("Exception in IntercomControl_MouseUp", ex);
            }
        }

        private void IntercomControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            try
            {
                logger.Debug("IntercomControl_MouseDown");
                // Set before On is raised, so handlers already see State as On.
                IsPressed = true;
                if (InnerSwitched != null)
                {
                    InnerSwitched(this, new IntercomEventArgs(IntercomState.On));
                }
                Invalidate();
            }
            catch (Exception ex)
            {
                logger.Error("Exception in IntercomControl_MouseDown", ex);
            }
            // Runs whether or not a handler threw, and MouseMove will not show the tip again while
            // a button is held.
            tip.Hide();
        }
        #region enforced by .NET framework

        /// <summary>
        /// Backing event for the explicit IIntercomButton.Switched, raised only from the mouse
        /// handlers.
        /// </summary>
        private event EventHandler<IntercomEventArgs> InnerSwitched;

        private System.ComponentModel.Container components = null;
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);

        }

        #region ignored
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "IntercomControl";
            this.ResumeLayout(false);
        }

        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // Disabled takes precedence over pressed, and pressed over hovered; for example,
            // pressed and hovered together draws the pressed image.
            if (this.Enabled)
            {
                if (IsPressed)
                {
                    e.Graphics.DrawImage(Resources.Intercom_Pressed, 0, 0);
                }
                else if (IsHovered)
                {
                    e.Graphics.DrawImage(Resources.Intercom_Hover, 0, 0);
                }
                else
                {
                    e.Graphics.DrawImage(Resources.Intercom, 0, 0);
                }
            }
            else
            {
                e.Graphics.DrawImage(Resources.Intercom_Disabled, 0, 0);
            }
        }

        private void IntercomControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Shows the tip only when no mouse button is held and it is not already visible,
            // placed 20 pixels below the cursor in screen coordinates.
            if (!tip.IsVisible && e.Button == MouseButtons.None)
            {
                Point location = PointToScreen(e.Location);
                location.Offset(0, 20);

                tip.Show(location);
            }
        }

        #region Implementation of IIntercomButton
        bool IIntercomButton.Enabled { set { this.Enabled = value; } }
        bool IIntercomButton.Visible { set { this.Visible = value; } }
        /// <summary>
        /// Derived from IsPressed alone, so it is On only between a left MouseDown and the next
        /// left MouseUp.
        /// </summary>
        IntercomState IIntercomButton.State
        {
            get
            {
                if (!IsPressed) return IntercomState.Off;
                return IntercomState.On;
            }
        }
        event EventHandler<IntercomEventArgs> IIntercomButton.Switched
        {
            add { InnerSwitched += value; }
            remove { InnerSwitched -= value; }
        }
        #endregion
    }
}
