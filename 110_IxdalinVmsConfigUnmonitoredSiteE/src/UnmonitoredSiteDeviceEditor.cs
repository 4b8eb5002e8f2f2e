/*
 * A configuration editor page for a single unmonitored site, which edits the site's display name,
 * description and time zone. The host calls OnActivate with the selected objects, and the first
 * one becomes the site being edited. Two ValidationNotifiers link the name and description text
 * boxes to that site. They are switched off while the boxes are filled, switched on again for the
 * new site, and switched off once more when the page is left or cancelled. A change of time zone
 * in the combo box is written straight to the site.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.Api;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Config.Editor;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Notifier;

using Infragistics.Win.UltraWinTabControl;

using ObjectRepository.Packages.OtherDevices.UnmonitoredSites;

using Label = System.Windows.Forms.Label;

namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions
{
    public class UnmonitoredSiteDeviceEditor : UserControl, IDeviceEditor, INotifiableDeviceEditor
    {
        public const string HelpIdAsString = "{224C16D0-6E28-413B-A4ED-639C6902D5AE}";
        private readonly ValidationNotifier displayNameNotifier;
        private readonly ValidationNotifier descriptionNotifier;
        private UnmonitoredSiteDataObject siteDataObject;
        private IContainer components;
        private UltraTabControl ultraTabControl1;
        private UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private UltraTabPageControl ultraTabPageControl1;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1;
        private TextBox descriptionTextBox;
        private TextBox siteNameTextBox;
        private Label descriptionLabel;
        private Label siteNameLabel;
        private TimeZoneInfoComboBox timeZoneInfoComboBox;
        private Label timeZoneLabel;

        /// <summary>
        /// Setting up the helpers and notifiers needs the controls that InitializeComponent
        /// creates, so it must come first. StringConversion is set after InitializeComponent
        /// because the designer code sets it to null.
        /// </summary>
        public UnmonitoredSiteDeviceEditor(DataChangedNotifier dataChangedNotifier)
        {
            ArgumentGuard.VerifyNullObject(dataChangedNotifier, "dataChangedNotifier");

            InitializeComponent();
            GroupBoxHelper.Init(ultraGroupBox1);
            TabHelper.Init(ultraTabControl1);
            displayNameNotifier = new ValidationNotifier(siteNameTextBox, dataChangedNotifier, CheckSiteName);
            descriptionNotifier = new ValidationNotifier(descriptionTextBox, dataChangedNotifier, CheckDescription);
            timeZoneInfoComboBox.SelectedValueChanged += OnTimeZoneInfoComboBoxSelectedValueChanged;
            timeZoneInfoComboBox.StringConversion = tzi => tzi.DisplayName;
        }

        public EditorActionResult OnActivate(IList objects)
        {
            // A null or empty list gives Error, and the current site is left as it was. An element
            // of the wrong type makes the cast throw instead.
            if (objects == null || objects.Count == 0)
            {
                return EditorActionResult.Error;
            }

            siteDataObject = (UnmonitoredSiteDataObject)objects[0];

            if (siteDataObject == null)
            {
                return EditorActionResult.Error;
            }

            // The boxes are filled while the notifiers are off. siteDataObject is assigned before
            // the time zone combo is initialised, so any SelectedValueChanged raised by that call
            // writes to the new site.
            DeactivateValidationNotifiers();

            siteNameTextBox.Text = siteDataObject.DisplayName;
            descriptionTextBox.Text = GetDescription(siteDataObject);

            timeZoneInfoComboBox.Initialize(siteDataObject.TimeZoneInfoId);

            ActivateValidationNotifiers(siteDataObject);

            return EditorActionResult.Success;
        }

        public EditorActionResult OnDeActivate()
        {
            // If validation fails, the notifiers stay active and the host receives Error.
            if (!ValidateChildren())
            {
                return EditorActionResult.Error;
            }

            DeactivateValidationNotifiers();
            return EditorActionResult.Success;
        }

        public EditorActionResult OnAccept()
        {
            // This only validates and leaves the notifiers active.
            return ValidateChildren() ? EditorActionResult.Success : EditorActionResult.Error;
        }

        public EditorActionResult OnCancel()
        {
            // Cancel skips validation.
            DeactivateValidationNotifiers();
            return EditorActionResult.Success;
        }

        public Control Editor
        {
            get
            {
                return this;
            }
        }

        public EditorActionResult OnAppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance)
        {
            return EditorActionResult.Success;
        }

        public Guid HelpId 
        {
            get
            {
                // A new Guid is parsed from the constant on each read.
                return new Guid(HelpIdAsString);
            }
        }

        /// <summary>
        /// This assumes OnActivate has already set siteDataObject. Only the name box is refreshed.
        /// </summary>
        public void DeviceChanged(object device)
        {
            ArgumentGuard.VerifyNullObject(device, "device");
            if (siteDataObject.Equals(device))
            {
                siteNameTextBox.Text = siteDataObject.DisplayName;
            }
        }

        private void CheckSiteName(object sender, ValidateEventArgs eventArgs)
        {
        }

        private void CheckDescription(object sender, ValidateEventArgs eventArgs)
        {
        }

        /// <summary>
        /// The lambdas capture the parameter rather than the field, so each activation binds to the
        /// site that was passed in.
        /// </summary>
        private void ActivateValidationNotifiers(UnmonitoredSiteDataObject unmonitoredSiteDataObject)
        {
            displayNameNotifier.Activate(() => unmonitoredSiteDataObject.DisplayName,
                                         validatedTextBoxValue => unmonitoredSiteDataObject.DisplayName = validatedTextBoxValue);

            descriptionNotifier.Activate(() => GetDescription(unmonitoredSiteDataObject),
                                         validatedTextBoxValue => SetDescription(unmonitoredSiteDataObject, validatedTextBoxValue));
        }

        /// <summary>
        /// A null, empty or whitespace-only description is shown as an empty string. For example, "
        /// " gives "".
        /// </summary>
        private static string GetDescription(UnmonitoredSiteDataObject unmonitoredSiteDataObject)
        {
            if (!string.IsNullOrWhiteSpace(unmonitoredSiteDataObject.Description))
            {
                return unmonitoredSiteDataObject.Description;
            }

            return string.Empty;
        }

        /// <summary>
        /// The trimmed new text is compared with the current description, and the untrimmed text is
        /// stored only when the two differ. For example, with current "Lobby", an input of "Lobby "
        /// writes nothing, and an input of "   " over a null description also writes nothing.
        /// </summary>
        private static void SetDescription(UnmonitoredSiteDataObject unmonitoredSiteDataObject, string newDescription)
        {
            if (!GetDescription(unmonitoredSiteDataObject).Equals(newDescription.Trim()))
            {
                unmonitoredSiteDataObject.Description = newDescription;
            }
        }

        private void DeactivateValidationNotifiers()
        {
            displayNameNotifier.Deactivate();
            descriptionNotifier.Deactivate();
        }

        private void OnTimeZoneInfoComboBoxSelectedValueChanged(object sender, EventArgs e)
        {
            TimeZoneInfo newTimeZoneInfo = ((TimeZoneInfoComboBox)sender).SelectedTimeZoneInfo;
            // An empty selection clears the site's time zone id.
            siteDataObject.TimeZoneInfoId = newTimeZoneInfo == null ? null : newTimeZoneInfo.Id;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text, sizes and positions come from the class's resource file through ApplyResources.
        /// The labels and inputs are placed in a group box inside the single tab page.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(UnmonitoredSiteDeviceEditor));
            var ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.ultraTabPageControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
            this.timeZoneLabel = new System.Windows.Forms.Label();
            this.timeZoneInfoComboBox = new Ixdalin.Vms.Config.UnmonitoredSiteExtensions.TimeZoneInfoComboBox();
            this.descriptionTextBox = new System.Windows.Forms.TextBox();
            this.siteNameTextBox = new System.Windows.Forms.TextBox();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.siteNameLabel = new System.Windows.Forms.Label();
            this.ultraTabControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.ultraTabPageControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
            this.ultraGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl1)).BeginInit();
            this.ultraTabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraTabPageControl1
            // 
            this.ultraTabPageControl1.Controls.Add(this.ultraGroupBox1);
            resources.ApplyResources(this.ultraTabPageControl1, "ultraTabPageControl1");
            this.ultraTabPageControl1.Name = "ultraTabPageControl1";
            // 
            // ultraGroupBox1
            // 
            this.ultraGroupBox1.Controls.Add(this.timeZoneLabel);
            this.ultraGroupBox1.Controls.Add(this.timeZoneInfoComboBox);
            this.ultraGroupBox1.Controls.Add(this.descriptionTextBox);
            this.ultraGroupBox1.Controls.Add(this.siteNameTextBox);
            this.ultraGroupBox1.Controls.Add(this.descriptionLabel);
            this.ultraGroupBox1.Controls.Add(this.siteNameLabel);
            resources.ApplyResources(this.ultraGroupBox1, "ultraGroupBox1");
            this.ultraGroupBox1.Name = "ultraGroupBox1";
            // 
            // timeZoneLabel
            // 
            resources.ApplyResources(this.timeZoneLabel, "timeZoneLabel");
            this.timeZoneLabel.BackColor = System.Drawing.Color.Transparent;
            this.timeZoneLabel.Name = "timeZoneLabel";
            // 
            // timeZoneInfoComboBox
            // 
            this.timeZoneInfoComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.timeZoneInfoComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.timeZoneInfoComboBox, "timeZoneInfoComboBox");
            this.timeZoneInfoComboBox.Name = "timeZoneInfoComboBox";
            this.timeZoneInfoComboBox.StringConversion = null;
            // 
            // descriptionTextBox
            // 
            resources.ApplyResources(this.descriptionTextBox, "descriptionTextBox");
            this.descriptionTextBox.Name = "descriptionTextBox";
            // 
            // siteNameTextBox
            // 
            resources.ApplyResources(this.siteNameTextBox, "siteNameTextBox");
            this.siteNameTextBox.Name = "siteNameTextBox";
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.descriptionLabel, "descriptionLabel");
            this.descriptionLabel.Name = "descriptionLabel";
            // 
            // siteNameLabel
            // 
            this.siteNameLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.siteNameLabel, "siteNameLabel");
            this.siteNameLabel.Name = "siteNameLabel";
            // 
            // ultraTabControl1
            // 
            this.ultraTabControl1.Controls.Add(this.ultraTabSharedControlsPage1);
            this.ultraTabControl1.Controls.Add(this.ultraTabPageControl1);
            resources.ApplyResources(this.ultraTabControl1, "ultraTabControl1");
            this.ultraTabControl1.Name = "ultraTabControl1";
            this.ultraTabControl1.SharedControlsPage = this.ultraTabSharedControlsPage1;
            ultraTab1.TabPage = this.ultraTabPageControl1;
            resources.ApplyResources(ultraTab1, "ultraTab1");
            ultraTab1.ForceApplyResources = "";
            this.ultraTabControl1.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1});
            // 
            // ultraTabSharedControlsPage1
            // 
            resources.ApplyResources(this.ultraTabSharedControlsPage1, "ultraTabSharedControlsPage1");
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ultraTabControl1);
            this.Name = "UnmonitoredSiteDeviceEditor";
            this.ultraTabPageControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
            this.ultraGroupBox1.ResumeLayout(false);
            this.ultraGroupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl1)).EndInit();
            this.ultraTabControl1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
