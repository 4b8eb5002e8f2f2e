/*
 * Modal dialog with an image, a label and one text box. OK closes with DialogResult.OK, and
 * Cancel, also bound to Escape, closes with Cancel. Whether OK is enabled depends on the text and
 * AllowBlank.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win.Misc;

namespace Ixdalin.HostApplication.Gui
{
    /// <summary>
    /// Dialog asking for a text input, showing a label and an image.
    /// </summary>
    internal class InputBoxWithLabelForm : IxdalinForm
    {
        #region Fields

        private UltraButton buttonCancel;
        private UltraButton buttonOk;
        private Label label1;
        private PictureBox pictureBox1;
        private TextBox textBox1;
        /// <summary>
        /// Defaults to true, so blank input is accepted unless a caller turns that off.
        /// </summary>
        private bool allowBlank = true;

        #endregion

        #region Constructors

        public InputBoxWithLabelForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        #endregion

        #region Properties

        public string InputText
        {
            get
            {
                return textBox1.Text;
            }
            set
            {
                textBox1.Text = value;
            }
        }

        public string Label
        {
            get
            {
                return label1.Text;
            }
            set
            {
                label1.Text = value;
            }
        }

        public string Title
        {
            get
            {
                return Text;
            }
            set
            {
                Text = value;
            }
        }

        public Image Image
        {
            get
            {
                return pictureBox1.Image;
            }
            set
            {
                pictureBox1.Image = value;
            }
        }

        /// <summary>
        /// Setting this leaves the OK button as it is; the new rule applies at the next text
        /// change.
        /// </summary>
        public bool AllowBlank
        {
            get { return allowBlank; }
            set { allowBlank = value; }
        }

        #endregion

        #region UI Methods

        /// <summary>
        ///    Required method for Designer support - do not modify
        ///    the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(InputBoxWithLabelForm));
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.buttonOk = new Infragistics.Win.Misc.UltraButton();
            this.buttonCancel = new Infragistics.Win.Misc.UltraButton();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputBoxWithLabelForm";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// The result is set explicitly because buttonOk, unlike buttonCancel, has no DialogResult
        /// of its own.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        void textBox1_TextChanged(object sender, EventArgs e)
        {
            // With AllowBlank false, "   " trims to empty and disables OK, while "a" enables it.
            // With AllowBlank true, OK is enabled whatever the text.
            buttonOk.Enabled = InputText.Trim() != String.Empty || AllowBlank;
        }
    }
}
