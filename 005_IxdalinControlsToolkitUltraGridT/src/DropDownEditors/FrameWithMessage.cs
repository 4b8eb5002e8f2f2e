/*
 * A user control that stacks a host panel above a message strip in a table layout. Derived classes
 * call SetMainControl to dock their editor into the panel. Setting Message shows the strip only
 * for non-empty text, and MessageIcon passes straight through to the strip's appearance image.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;

#region Using Directives

#endregion

namespace Ixdalin.Controls.Toolkit.UltraGridTools.DropDownEditors
{
    public class FrameWithMessage : UserControl
    {
        public FrameWithMessage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the main control.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <exception cref="System.ArgumentNullException">control</exception>
        protected void SetMainControl(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException(nameof(control));
            }
            // Fill docking makes the supplied control take the whole host panel.
            control.Dock = DockStyle.Fill;
            this.controlPanel.Controls.Add(control);
        }

        public string Message
        {
            get
            {
                return this.messageLabel.Text;
            }
            set
            {
                // Null or empty text hides the label, and null is stored as an empty string, so
                // the getter returns "" after a null set.
                this.messageLabel.Visible = string.IsNullOrEmpty(value) == false;
                this.messageLabel.Text = value ?? string.Empty;
            }
        }

        public object MessageIcon
        {
            get
            {
                return this.messageLabel.Appearance.Image;
            }
            // The icon does not change visibility: an icon with an empty Message stays hidden.
            set
            {
                this.messageLabel.Appearance.Image = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameWithMessage));
            this.messageLabel = new Infragistics.Win.Misc.UltraLabel();
            this.layoutPanel = new TableLayoutPanel();
            this.controlPanel = new Panel();
            this.layoutPanel.SuspendLayout();
            SuspendLayout();
            //
            // messageLabel
            //
            resources.ApplyResources(this.messageLabel, "messageLabel");
            var appearance1 = new Infragistics.Win.Appearance();
            appearance1.BackColor = SystemColors.Info;
            appearance1.BorderColor = SystemColors.ActiveBorder;
            resources.ApplyResources(appearance1, "appearance1");
            this.messageLabel.Appearance = appearance1;
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Padding = new Size(4, 3);
            //
            // layoutPanel
            //
            resources.ApplyResources(this.layoutPanel, "layoutPanel");
            this.layoutPanel.Controls.Add(this.controlPanel, 0, 0);
            this.layoutPanel.Controls.Add(this.messageLabel, 0, 1);
            this.layoutPanel.Name = "layoutPanel";
            //
            // controlPanel
            //
            resources.ApplyResources(this.controlPanel, "controlPanel");
            this.controlPanel.BackColor = SystemColors.Control;
            this.controlPanel.Name = "controlPanel";
            //
            // FrameWithMessage
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.ControlDark;
            this.Controls.Add(this.layoutPanel);
            this.Name = "FrameWithMessage";
            this.layoutPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        private IContainer components;
        private Infragistics.Win.Misc.UltraLabel messageLabel;
        private TableLayoutPanel layoutPanel;
        /// <summary>
        /// Host for the SetMainControl control, placed in row 0 of layoutPanel above messageLabel
        /// in row 1.
        /// </summary>
        private Panel controlPanel;
    }
}
