/*
 * Dialog that shows an exception's text at shutdown. The constructor formats the exception into
 * the text box. button1 closes the dialog, while button2 sets IgnoreException before closing.
 * OnLoad hides button2 each time the form loads.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Diagnostics;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Api.Support;
using Ixdalin.HostApplication.Gui;

namespace Ixdalin.HostApplication.GuiHost
{
    internal class ShutdownMessageForm : UltraIxdalinForm
    {
        private Infragistics.Win.Misc.UltraLabel label1;
        private Infragistics.Win.Misc.UltraButton button1;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor textBox1;
        private Infragistics.Win.Misc.UltraButton button2;
        private Infragistics.Win.Misc.UltraLabel label2;

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Only button2 sets this, and callers read it through IgnoreException after the dialog
        /// closes.
        /// </summary>
        private bool ignoreException = false;

        public ShutdownMessageForm() : this(null)
        {
        }

        public ShutdownMessageForm(Exception ex)
        {
            InitializeComponent();

            // With no exception the text box keeps the text from the designer resources.
            if (ex == null)
            {
                return;
            }

            textBox1.Text = ExceptionString.GetExceptionString(ex);
        }

        public bool IgnoreException
        {
            get { return ignoreException; }
        }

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
        private void InitializeComponent()
        {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShutdownMessageForm));
        Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
        this.label2 = new Infragistics.Win.Misc.UltraLabel();
        this.label1 = new Infragistics.Win.Misc.UltraLabel();
        this.button1 = new Infragistics.Win.Misc.UltraButton();
        this.textBox1 = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
        this.button2 = new Infragistics.Win.Misc.UltraButton();
        ((System.ComponentModel.ISupportInitialize)(this.textBox1)).BeginInit();
        this.SuspendLayout();
        // 
        // label2
        // 
        resources.ApplyResources(this.label2, "label2");
        this.label2.Name = "label2";
        // 
        // label1
        // 
        resources.ApplyResources(this.label1, "label1");
        this.label1.Name = "label1";
        // 
        // button1
        // 
        resources.ApplyResources(this.button1, "button1");
        this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.button1.Name = "button1";
        this.button1.Click += new System.EventHandler(this.button1_Click);
        // 
        // textBox1
        // 
        resources.ApplyResources(this.textBox1, "textBox1");
        appearance.BackColor = System.Drawing.SystemColors.Window;
        this.textBox1.Appearance = appearance;
        this.textBox1.BackColor = System.Drawing.SystemColors.Window;
        this.textBox1.Name = "textBox1";
        // 
        // button2
        // 
        resources.ApplyResources(this.button2, "button2");
        this.button2.Name = "button2";
        this.button2.Click += new System.EventHandler(this.button2_Click);
        // 
        // ShutdownMessageForm
        // 
        resources.ApplyResources(this, "$this");
        this.Controls.Add(this.button2);
        this.Controls.Add(this.textBox1);
        this.Controls.Add(this.button1);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.label1);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "ShutdownMessageForm";
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
        ((System.ComponentModel.ISupportInitialize)(this.textBox1)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

        }

        private void button1_Click(object sender, EventArgs e)
        {
            Close();
        }

        [DebuggerStepThrough]
        private void button2_Click(object sender, EventArgs e)
        {
            ignoreException = true;
            Close();
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Hidden on each load, so the user sees only button1 and IgnoreException stays false
            // unless button2 is shown again.
            button2.Visible = false;
        }
    }
}
