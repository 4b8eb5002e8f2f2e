#nullable disable
namespace Ixdalin.Vms.Config.OffsiteConfig;

partial class ProgressDialog
{
    System.ComponentModel.IContainer components = null;

    System.Windows.Forms.ProgressBar progressBar;
    System.Windows.Forms.PictureBox pictureBox;
    System.Windows.Forms.TextBox helpText;
    System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressDialog));
        progressBar = new System.Windows.Forms.ProgressBar();
        pictureBox = new System.Windows.Forms.PictureBox();
        helpText = new System.Windows.Forms.TextBox();
        tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        ((System.ComponentModel.ISupportInitialize)(pictureBox)).BeginInit();
        tableLayoutPanel1.SuspendLayout();
        SuspendLayout();
        // 
        // progressBar
        // 
        resources.ApplyResources(progressBar, "progressBar");
        progressBar.Name = "progressBar";
        progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
        progressBar.UseWaitCursor = true;
        // 
        // pictureBox
        // 
        resources.ApplyResources(pictureBox, "pictureBox");
        pictureBox.Name = "pictureBox";
        pictureBox.TabStop = false;
        pictureBox.UseWaitCursor = true;
        // 
        // helpText
        // 
        helpText.BorderStyle = System.Windows.Forms.BorderStyle.None;
        resources.ApplyResources(helpText, "helpText");
        helpText.Name = "helpText";
        helpText.ReadOnly = true;
        helpText.TabStop = false;
        helpText.UseWaitCursor = true;
        // 
        // tableLayoutPanel1
        // 
        resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
        tableLayoutPanel1.Controls.Add(pictureBox, 0, 0);
        tableLayoutPanel1.Controls.Add(helpText, 1, 0);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.UseWaitCursor = true;
        // 
        // ProgressDialog
        // 
        resources.ApplyResources(this, "$this");
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ControlBox = false;
        Controls.Add(tableLayoutPanel1);
        Controls.Add(progressBar);
        DoubleBuffered = true;
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "ProgressDialog";
        ShowIcon = false;
        ShowInTaskbar = false;
        SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
        UseWaitCursor = true;
        ((System.ComponentModel.ISupportInitialize)(pictureBox)).EndInit();
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        ResumeLayout(false);
    }
}
