/*
 * A borderless popup where the user types a filter text or picks one from suggestions. The
 * constructor fills the combo box, and the caller reads FilterText and DialogResult after the form
 * closes. Enter and Escape in the combo box act through the start and stop buttons, which set OK
 * or Cancel and close. Picking a list item commits OK at once, and losing activation closes the
 * form without setting a result. The background is painted as a panel with a pointed notch rising
 * from its top edge near the left.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

#region Using Directives

#endregion

namespace Ixdalin.Controls.Toolkit.UltraGridTools.Filter
{
    /// <summary>
    /// Small popup form for entering or selecting a filter text.
    /// </summary>
    public class FilterEntryWindow : Form
    {
        public FilterEntryWindow(IEnumerable<string> selectableItems)
        {
            InitializeComponent();
            // AddRange takes object[], so the strings are cast; a null sequence throws from Cast
            // before anything is added.
            this.filterTextComboBox.Items.AddRange(selectableItems.Cast<object>().ToArray());
        }

        public string FilterText
        {
            get
            {
                return this.filterTextComboBox.Text;
            }
            set
            {
                this.filterTextComboBox.Text = value;
                // Selecting the preset text means the first keystroke replaces it.
                this.filterTextComboBox.SelectAll();
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            var graphics = e.Graphics;
            var clipRectangle = this.ClientRectangle;
            // Horizontal offset of the notch tip from the left edge.
            var pageWidth = 20;

            // The combo box's top margin minus its bottom margin. Example: Height 40, combo at Y
            // 12 with height 21 gives a bottom margin of 7, so top = 5 and lSlope = 10/3 = 3 by
            // integer division.
            var top = this.filterTextComboBox.Location.Y - (this.Height - (this.filterTextComboBox.Location.Y + this.filterTextComboBox.Height));
            var lSlope = (top * 2) / 3;
            // The outline runs along the band at y = top, rises to the tip at (20, 0), comes back
            // down, and traces the right, bottom and left edges. The strip above the band outside
            // the notch is not painted here.
            var points =
                new[]
                    {
                        new Point(clipRectangle.Left, clipRectangle.Top + top),
                        new Point(clipRectangle.Left + pageWidth - lSlope, clipRectangle.Top + top),
                        new Point(clipRectangle.Left + pageWidth, clipRectangle.Top),
                        new Point(clipRectangle.Left + pageWidth + lSlope, clipRectangle.Top + top),
                        new Point(clipRectangle.Right - 1, clipRectangle.Top + top),
                        new Point(clipRectangle.Right - 1, clipRectangle.Bottom - 1),
                        new Point(clipRectangle.Left, clipRectangle.Bottom - 1)
                    };
            graphics.FillPolygon(new SolidBrush(this.BackColor), points);
            graphics.DrawPolygon(new Pen(SystemColors.ControlDark), points);
        }

        /// <summary>
        /// Clicking elsewhere deactivates the form, which dismisses the popup.
        /// </summary>
        private void OnDeactivate(object sender, EventArgs e)
        {
            Close();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.startButton.PerformClick();
            }

            if (e.KeyCode == Keys.Escape)
            {
                this.stopButton.PerformClick();
            }
        }

        private void OnStartButtonClick(object sender, EventArgs e)
        {
            // Setting DialogResult closes only a modal form, so Close is also called for the
            // modeless case.
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void OnStopButtonClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OnSelectionChangeCommitted(object sender, EventArgs e)
        {
            // Text may not reflect the new selection yet when this event fires, so the item is
            // copied in so that FilterText returns the pick.
            this.filterTextComboBox.Text = this.filterTextComboBox.SelectedItem.ToString();
            this.DialogResult = DialogResult.OK;
            Close();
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterEntryWindow));
            this.startButton = new Button();
            this.stopButton = new Button();
            this.filterTextComboBox = new ComboBox();
            SuspendLayout();

            resources.ApplyResources(this.startButton, "startButton");
            this.startButton.DialogResult = DialogResult.OK;
            this.startButton.FlatAppearance.BorderColor = Color.Silver;
            this.startButton.Image = Resource.StartFilter_16;
            this.startButton.Name = "startButton";
            this.startButton.UseVisualStyleBackColor = true;
            this.startButton.Click += OnStartButtonClick;

            resources.ApplyResources(this.stopButton, "stopButton");
            this.stopButton.DialogResult = DialogResult.Cancel;
            this.stopButton.FlatAppearance.BorderColor = Color.Silver;
            this.stopButton.Image = Resource.StopFilter_16;
            this.stopButton.Name = "stopButton";
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += OnStopButtonClick;

            resources.ApplyResources(this.filterTextComboBox, "filterTextComboBox");
            this.filterTextComboBox.FormattingEnabled = true;
            this.filterTextComboBox.Name = "filterTextComboBox";
            this.filterTextComboBox.SelectionChangeCommitted += OnSelectionChangeCommitted;
            this.filterTextComboBox.KeyDown += OnKeyDown;

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            Controls.Add(this.filterTextComboBox);
            Controls.Add(this.stopButton);
            Controls.Add(this.startButton);
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            Name = "FilterEntryWindow";
            ShowIcon = false;
            ShowInTaskbar = false;
            Deactivate += OnDeactivate;
            ResumeLayout(false);
        }

        private IContainer components;
        private Button startButton;
        private Button stopButton;
        private ComboBox filterTextComboBox;
    }
}
