namespace Ixdalin.Vms.Config.Schedules
{
	partial class Daily
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        private Infragistics.Win.UltraWinEditors.UltraNumericEditor dayEditor;
        private Infragistics.Win.Misc.UltraLabel ultraLabel1;
        private System.Windows.Forms.Label everyLabel;

		#region Vom Komponenten-Designer generierter Code

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Daily));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.dayEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.everyLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dayEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // dayEditor
            // 
            resources.ApplyResources(this.dayEditor, "dayEditor");
            this.dayEditor.MaskDisplayMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw;
            this.dayEditor.MaskInput = "nnn";
            this.dayEditor.MaxValue = 365;
            this.dayEditor.MinValue = 1;
			this.dayEditor.Name = "dayEditor";
            this.dayEditor.PromptChar = ' ';
            this.dayEditor.ShowInkButton = Infragistics.Win.ShowInkButton.Disable;
            this.dayEditor.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
            this.dayEditor.Value = 1;
            this.dayEditor.ValueChanged += new System.EventHandler(this.ValueChangedEvent);
            // 
            // ultraLabel1
            // 
            resources.ApplyResources(appearance1, "appearance1");
            this.ultraLabel1.Appearance = appearance1;
            resources.ApplyResources(this.ultraLabel1, "ultraLabel1");
            this.ultraLabel1.Name = "ultraLabel1";
            // 
            // everyLabel
            // 
            resources.ApplyResources(this.everyLabel, "everyLabel");
            this.everyLabel.Name = "everyLabel";
            // 
            // Daily
            // 
            this.Controls.Add(this.everyLabel);
            this.Controls.Add(this.ultraLabel1);
            this.Controls.Add(this.dayEditor);
            this.Name = "Daily";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.dayEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
	}
}
