using Ixdalin.Vms.Core;
using Infragistics.Win.Misc;

#nullable disable
namespace Ixdalin.Vms.Config.Structure.MalfunctionRelay;

internal class EventsSelectionForm : System.Windows.Forms.Form
{
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private EventsSelectionControl eventsSelectionControl;

    public EventsSelectionForm(IEventManager eventManager, MalfunctionRelayEventsController malfunctionRelayEventsController)
    {
        InitializeComponent();
        eventsSelectionControl.EventManager = eventManager;
        eventsSelectionControl.MalfunctionRelayEventsController = malfunctionRelayEventsController;
    }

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

    #region Windows Form Designer generated code

    private Infragistics.Win.Misc.UltraButton cancelButton;
    private Infragistics.Win.Misc.UltraButton okButton;
    private System.Windows.Forms.Label descriptionLabel;
    private System.Windows.Forms.GroupBox eventsSeparatorGroupBox;
    private System.Windows.Forms.Label eventTypesLabel;

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventsSelectionForm));
        eventsSelectionControl = new EventsSelectionControl();
        cancelButton = new Infragistics.Win.Misc.UltraButton();
        okButton = new Infragistics.Win.Misc.UltraButton();
        descriptionLabel = new System.Windows.Forms.Label();
        eventsSeparatorGroupBox = new System.Windows.Forms.GroupBox();
        eventTypesLabel = new System.Windows.Forms.Label();
        this.SuspendLayout();
        // 
        // eventsSelectionControl
        // 
        resources.ApplyResources(eventsSelectionControl, "eventsSelectionControl");
        eventsSelectionControl.Name = "eventsSelectionControl";
        // 
        // cancelButton
        // 
        resources.ApplyResources(cancelButton, "cancelButton");
        cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        cancelButton.Name = "cancelButton";
        cancelButton.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
        cancelButton.WrapText = false;
        // 
        // okButton
        // 
        resources.ApplyResources(okButton, "okButton");
        okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        okButton.Name = "okButton";
        okButton.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
        okButton.WrapText = false;
        // 
        // descriptionLabel
        // 
        resources.ApplyResources(descriptionLabel, "descriptionLabel");
        descriptionLabel.Name = "descriptionLabel";
        // 
        // eventsSeparatorGroupBox
        // 
        resources.ApplyResources(eventsSeparatorGroupBox, "eventsSeparatorGroupBox");
        eventsSeparatorGroupBox.Name = "eventsSeparatorGroupBox";
        eventsSeparatorGroupBox.TabStop = false;
        // 
        // eventTypesLabel
        // 
        resources.ApplyResources(eventTypesLabel, "eventTypesLabel");
        eventTypesLabel.Name = "eventTypesLabel";
        // 
        // EventsSelectionForm
        // 
        resources.ApplyResources(this, "$this");
        this.AcceptButton = okButton;
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = cancelButton;
        this.Controls.Add(eventTypesLabel);
        this.Controls.Add(eventsSeparatorGroupBox);
        this.Controls.Add(descriptionLabel);
        this.Controls.Add(cancelButton);
        this.Controls.Add(okButton);
        this.Controls.Add(eventsSelectionControl);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "EventsSelectionForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
