namespace Ixdalin.Vms.Config.LoadBalancing
{
    partial class EseriesLoadBalancing
    {
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EseriesLoadBalancing));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.nuMaxSessions12 = new System.Windows.Forms.NumericUpDown();
            this.nuMaxSessions11 = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.nuMaxBitrate12 = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.nuMaxBitrate11 = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.tbIscsiPort12 = new System.Windows.Forms.TextBox();
            this.tbIscsiPort11 = new System.Windows.Forms.TextBox();
            this.channel12Label = new System.Windows.Forms.Label();
            this.channel11Label = new System.Windows.Forms.Label();
            this.tbEseriesType = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tbEseriesName = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.nuMaxSessions21 = new System.Windows.Forms.NumericUpDown();
            this.nuMaxSessions22 = new System.Windows.Forms.NumericUpDown();
            this.nuMaxBitrate21 = new System.Windows.Forms.NumericUpDown();
            this.nuMaxBitrate22 = new System.Windows.Forms.NumericUpDown();
            this.label13 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.tbIscsiPort22 = new System.Windows.Forms.TextBox();
            this.tbIscsiPort21 = new System.Windows.Forms.TextBox();
            this.channel22Label = new System.Windows.Forms.Label();
            this.channel21Label = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nuMaxSessions12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuMaxSessions11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuMaxBitrate12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuMaxBitrate11)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nuMaxSessions21)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuMaxSessions22)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuMaxBitrate21)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuMaxBitrate22)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.OnOk);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.nuMaxSessions12);
            this.groupBox1.Controls.Add(this.nuMaxSessions11);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.nuMaxBitrate12);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.nuMaxBitrate11);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.tbIscsiPort12);
            this.groupBox1.Controls.Add(this.tbIscsiPort11);
            this.groupBox1.Controls.Add(this.channel12Label);
            this.groupBox1.Controls.Add(this.channel11Label);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // nuMaxSessions12
            // 
            resources.ApplyResources(this.nuMaxSessions12, "nuMaxSessions12");
            this.nuMaxSessions12.Maximum = new decimal(new int[] {
            512,
            0,
            0,
            0});
            this.nuMaxSessions12.Name = "nuMaxSessions12";
            // 
            // nuMaxSessions11
            // 
            resources.ApplyResources(this.nuMaxSessions11, "nuMaxSessions11");
            this.nuMaxSessions11.Maximum = new decimal(new int[] {
            512,
            0,
            0,
            0});
            this.nuMaxSessions11.Name = "nuMaxSessions11";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // nuMaxBitrate12
            // 
            resources.ApplyResources(this.nuMaxBitrate12, "nuMaxBitrate12");
            this.nuMaxBitrate12.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.nuMaxBitrate12.Name = "nuMaxBitrate12";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // nuMaxBitrate11
            // 
            resources.ApplyResources(this.nuMaxBitrate11, "nuMaxBitrate11");
            this.nuMaxBitrate11.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.nuMaxBitrate11.Name = "nuMaxBitrate11";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // tbIscsiPort12
            // 
            resources.ApplyResources(this.tbIscsiPort12, "tbIscsiPort12");
            this.tbIscsiPort12.Name = "tbIscsiPort12";
            this.tbIscsiPort12.ReadOnly = true;
            this.tbIscsiPort12.TabStop = false;
            // 
            // tbIscsiPort11
            // 
            resources.ApplyResources(this.tbIscsiPort11, "tbIscsiPort11");
            this.tbIscsiPort11.Name = "tbIscsiPort11";
            this.tbIscsiPort11.ReadOnly = true;
            this.tbIscsiPort11.TabStop = false;
            // 
            // channel12Label
            // 
            resources.ApplyResources(this.channel12Label, "channel12Label");
            this.channel12Label.Name = "channel12Label";
            // 
            // channel11Label
            // 
            resources.ApplyResources(this.channel11Label, "channel11Label");
            this.channel11Label.Name = "channel11Label";
            // 
            // tbEseriesType
            // 
            this.tbEseriesType.AcceptsTab = true;
            resources.ApplyResources(this.tbEseriesType, "tbEseriesType");
            this.tbEseriesType.Name = "tbEseriesType";
            this.tbEseriesType.ReadOnly = true;
            this.tbEseriesType.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tbEseriesName
            // 
            resources.ApplyResources(this.tbEseriesName, "tbEseriesName");
            this.tbEseriesName.Name = "tbEseriesName";
            this.tbEseriesName.ReadOnly = true;
            this.tbEseriesName.TabStop = false;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.nuMaxSessions21);
            this.groupBox2.Controls.Add(this.nuMaxSessions22);
            this.groupBox2.Controls.Add(this.nuMaxBitrate21);
            this.groupBox2.Controls.Add(this.nuMaxBitrate22);
            this.groupBox2.Controls.Add(this.label13);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.label14);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.tbIscsiPort22);
            this.groupBox2.Controls.Add(this.tbIscsiPort21);
            this.groupBox2.Controls.Add(this.channel22Label);
            this.groupBox2.Controls.Add(this.channel21Label);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // nuMaxSessions21
            // 
            resources.ApplyResources(this.nuMaxSessions21, "nuMaxSessions21");
            this.nuMaxSessions21.Maximum = new decimal(new int[] {
            512,
            0,
            0,
            0});
            this.nuMaxSessions21.Name = "nuMaxSessions21";
            // 
            // nuMaxSessions22
            // 
            resources.ApplyResources(this.nuMaxSessions22, "nuMaxSessions22");
            this.nuMaxSessions22.Maximum = new decimal(new int[] {
            512,
            0,
            0,
            0});
            this.nuMaxSessions22.Name = "nuMaxSessions22";
            // 
            // nuMaxBitrate21
            // 
            resources.ApplyResources(this.nuMaxBitrate21, "nuMaxBitrate21");
            this.nuMaxBitrate21.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.nuMaxBitrate21.Name = "nuMaxBitrate21";
            // 
            // nuMaxBitrate22
            // 
            resources.ApplyResources(this.nuMaxBitrate22, "nuMaxBitrate22");
            this.nuMaxBitrate22.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.nuMaxBitrate22.Name = "nuMaxBitrate22";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // tbIscsiPort22
            // 
            resources.ApplyResources(this.tbIscsiPort22, "tbIscsiPort22");
            this.tbIscsiPort22.Name = "tbIscsiPort22";
            this.tbIscsiPort22.ReadOnly = true;
            this.tbIscsiPort22.TabStop = false;
            // 
            // tbIscsiPort21
            // 
            resources.ApplyResources(this.tbIscsiPort21, "tbIscsiPort21");
            this.tbIscsiPort21.Name = "tbIscsiPort21";
            this.tbIscsiPort21.ReadOnly = true;
            this.tbIscsiPort21.TabStop = false;
            // 
            // channel22Label
            // 
            resources.ApplyResources(this.channel22Label, "channel22Label");
            this.channel22Label.Name = "channel22Label";
            // 
            // channel21Label
            // 
            resources.ApplyResources(this.channel21Label, "channel21Label");
            this.channel21Label.Name = "channel21Label";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // EseriesLoadBalancing
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.label15);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.tbEseriesName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbEseriesType);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EseriesLoadBalancing";
            this.Load += new System.EventHandler(this.OnLoad);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nuMaxSessions12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuMaxSessions11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuMaxBitrate12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuMaxBitrate11)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nuMaxSessions21)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuMaxSessions22)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuMaxBitrate21)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuMaxBitrate22)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox tbEseriesType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbEseriesName;
        private System.Windows.Forms.TextBox tbIscsiPort12;
        private System.Windows.Forms.TextBox tbIscsiPort11;
        private System.Windows.Forms.Label channel12Label;
        private System.Windows.Forms.Label channel11Label;
        private System.Windows.Forms.NumericUpDown nuMaxSessions11;
        private System.Windows.Forms.NumericUpDown nuMaxBitrate11;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown nuMaxSessions12;
        private System.Windows.Forms.NumericUpDown nuMaxBitrate12;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.NumericUpDown nuMaxSessions21;
        private System.Windows.Forms.NumericUpDown nuMaxSessions22;
        private System.Windows.Forms.NumericUpDown nuMaxBitrate21;
        private System.Windows.Forms.NumericUpDown nuMaxBitrate22;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox tbIscsiPort22;
        private System.Windows.Forms.TextBox tbIscsiPort21;
        private System.Windows.Forms.Label channel22Label;
        private System.Windows.Forms.Label channel21Label;
        private System.Windows.Forms.Label label15;
    }
}
