/*
 * Collects the name, description and time zone of a new unmonitored site in a modal dialog. The
 * caller passes the names already taken through SetExistingSiteNames before showing it, and OnOk
 * checks against that list. The dialog closes with OK only for a non-empty trimmed name that is
 * not in the list, ignoring case. Otherwise OK does nothing and shows no message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Vms.Config.UnmonitoredSiteExtensions.Properties;

namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions
{
    /// <summary>
    /// Asks for a new unmonitored site: its name (not empty, not the name of an existing site), a description
    /// and a time zone (the local one at first).
    /// </summary>
    internal class AddUnmonitoredSiteForm : Form
    {
        private readonly TextBox siteNameTextBox = new TextBox { Name = "siteNameTextBox", Width = 300 };
        private readonly TextBox descriptionTextBox = new TextBox { Name = "descriptionTextBox", Width = 300 };
        private readonly TimeZoneInfoComboBox timeZoneInfoComboBox = new TimeZoneInfoComboBox { Name = "timeZoneInfoComboBox", Width = 300, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Button okButton = new Button { Name = "okButton", Text = "OK" };
        /// <summary>
        /// Starts empty, so if SetExistingSiteNames is never called, every non-empty name is
        /// accepted.
        /// </summary>
        private List<string> existingSiteNames = new List<string>();

        public AddUnmonitoredSiteForm()
        {
            Text = Resources.MenuEntryAddUnmonitoredSite;
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.AddRange(new Control[] { siteNameTextBox, descriptionTextBox, timeZoneInfoComboBox, okButton, new Button { Text = "Cancel", DialogResult = DialogResult.Cancel } });
            Controls.Add(panel);
            timeZoneInfoComboBox.StringConversion = tzi => tzi.DisplayName;
            timeZoneInfoComboBox.InitializeWithLocalTimeZoneInfo();
            okButton.Click += OnOk;
        }

        public string SiteName => siteNameTextBox.Text;

        public string SiteDescription => descriptionTextBox.Text;

        public TimeZoneInfo TimeZoneInfo => timeZoneInfoComboBox.SelectedTimeZoneInfo;

        public void SetExistingSiteNames(List<string> siteNames)
        {
            // Keeps a reference to the caller's list, not a copy, so later changes to that list
            // affect the check.
            existingSiteNames = siteNames;
        }

        private void OnOk(object sender, EventArgs e)
        {
            var name = SiteName.Trim();
            // Example: with "North" already taken, "  north " trims to "north", matches ignoring
            // case and is refused. SiteName still returns the untrimmed text.
            if (name.Length > 0 && !existingSiteNames.Any(existing => string.Equals(existing, name, StringComparison.OrdinalIgnoreCase)))
            {
                DialogResult = DialogResult.OK;
            }
        }
    }
}
