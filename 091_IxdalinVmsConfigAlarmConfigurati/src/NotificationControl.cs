/*
 * Edits an alarm's email notification settings in a WinForms user control. InitializeControl must
 * be called first: it stores the broker and alarm setting, fills the SMTP server list from the
 * broker and copies any existing AlarmNotificationItem into the controls. ValidateSettings writes
 * the controls back through UpdateRepository, which creates, updates or removes the notification
 * item on the alarm setting, and then checks recipients, server and content when email is on.
 * Toggling the email checkbox enables or disables the other email controls.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using ObjectRepository;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Smtp;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
using DataObject = ObjectRepository.DataObject;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
    public partial class NotificationControl : UserControl, IOptionsControl
    {
        /// <summary>
        /// The notification item being edited. It is null when the alarm has none, and
        /// UpdateRepository may create it or set it back to null.
        /// </summary>
        AlarmNotificationItem notificationSettings = null;
        private ObjectBroker broker;
        private AlarmSettingItem alarmSettings;

        public NotificationControl()
        {
            InitializeComponent();

            // Runs after InitializeComponent so that both panels already exist when they are
            // passed to the accessor.
            AreaServiceAccessor.SetArea(AreasEnum.AREA_ALARM_EMAIL_CONTENT_CONFIGURATION, panelEmailAndSMS, panelMessageContent);            
        }

        #region IOptionsControl Members
               
        /// <summary>
        /// Must run before ValidateSettings, because UpdateRepository and InitializeSmtpServers use
        /// the broker and settings stored here.
        /// </summary>
        public void InitializeControl(AlarmSettingItem alarmSettingItem, IAlarmOptionsDataProvider alarmOptionsDataProvider) {      
            
            this.broker = alarmOptionsDataProvider.ObjectBroker;
            alarmSettings = alarmSettingItem;
            notificationSettings = alarmSettings.AlarmNotificationSettings;            
 
            // Runs after notificationSettings is assigned, so the server list can preselect the
            // server already saved on it.
            InitializeSmtpServers();

            if (notificationSettings == null)
            {
                this.chkEMail.Checked = false;
                EnableEmailControls(false);
            }
            else
            {
                this.chkEMail.Checked = notificationSettings.Email;
                this.txtMailRec.Text = notificationSettings.EmailRecipients;
                this.txtText.Text = notificationSettings.NotificationText;
                this.chkDate.Checked = notificationSettings.Date;
                this.chkPriority.Checked = notificationSettings.Priority;
                this.chkAlarmTitle.Checked = notificationSettings.AlarmTitle;
                this.chkDevice.Checked = notificationSettings.Device;
                // The enabled state is set explicitly because assigning false to an unchecked box
                // does not raise CheckedChanged.
                EnableEmailControls(this.chkEMail.Checked);
            }
        }

        /// <summary>
        /// Saves before checking, so the check reads the values just written. Even when false is
        /// returned, the controls' values have already been applied to the item.
        /// </summary>
        public bool ValidateSettings() {
          
            UpdateRepository();
            // A null item here means every control was empty and the item was removed, which
            // counts as valid.
            if (notificationSettings != null)
            {
                if (notificationSettings.Email)
                {
                    if (!this.EmailSettingsValid())
                    {
                        MessageBox.ShowExclamation(Ixdalin.Vms.Config.AlarmConfiguration.Resources.Resources.InvalidEmailSettings);
                        return false;
                    }
                }
            }
            return true;
        }

        public void UpdateState() {
        }

        #endregion

        /// <summary>
        /// Recipients, server choice and content group switch together. chkEMail itself stays
        /// enabled so the user can turn email back on.
        /// </summary>
        private void EnableEmailControls(bool enable)
        {
            this.txtMailRec.Enabled = enable;
            this.cbEmailServers.Enabled = enable;
            this.gbContent.Enabled = enable;
        }

        #region Notifications Events

        private void chkEMail_CheckedChanged(object sender, System.EventArgs e)
        {
            EnableEmailControls(((CheckBox)sender).Checked);
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// For example, recipients "a@b" with a server chosen but empty notification text gives
        /// false.
        /// </summary>
        private bool EmailSettingsValid()
        {
            if (this.notificationSettings.EmailRecipients.Length == 0 ||
                this.notificationSettings.SmtpServer == null ||
                this.NotificationContentSpecified() == false)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        private bool NotificationContentSpecified()
        {
            // Content counts as specified only when the notification text is non-empty. Empty text
            // with Date checked reaches the final false.
            if (notificationSettings.NotificationText.Length > 0) { return true; };
            if (notificationSettings.NotificationText.Length > 0 && notificationSettings.Date) { return true; };
            if (notificationSettings.NotificationText.Length > 0 && notificationSettings.Priority) { return true; };
            if (notificationSettings.NotificationText.Length > 0 && notificationSettings.AlarmTitle) { return true; };
            if (notificationSettings.NotificationText.Length > 0 && notificationSettings.Device) { return true; };
            return false;
        }

        /// <summary>
        /// Puts an item built from null first, then one item per SMTP server in the broker. That
        /// first item stays selected unless a server equals the saved one.
        /// </summary>
        private void InitializeSmtpServers()
        {
            ICollection smtpServers = this.broker[typeof(SmtpDeviceDataObject)].ToArray();
            if (smtpServers.Count > 0)
            {
                ArrayList smtpServerArray = new ArrayList();
                SmtpDeviceItem selectedSmtpServer = new SmtpDeviceItem(null, false);
                smtpServerArray.Add(selectedSmtpServer);

                foreach (object smtpServerObj in smtpServers)
                {
                    SmtpDeviceDataObject smtpServer = (SmtpDeviceDataObject)smtpServerObj;
                    SmtpDeviceItem smtpItem = new SmtpDeviceItem(smtpServer, false);
                    smtpServerArray.Add(smtpItem);
                    // If more than one server matches, the last match is the one selected.
                    if ((this.notificationSettings != null) && (smtpServer == this.notificationSettings.SmtpServer)) { selectedSmtpServer = smtpItem; };
                }
                cbEmailServers.Items.AddRange(smtpServerArray.ToArray());
                if (selectedSmtpServer != null)
                {
                    this.cbEmailServers.SelectedItem = selectedSmtpServer;
                }
            }
            else //object repository SMTP server is empty
            {
                // With no servers in the broker, one item built with the flag set to true is added
                // and selected, so the list is never empty.
                SmtpDeviceItem dummySmtpServer = new SmtpDeviceItem(null, true);
                cbEmailServers.Items.Add(dummySmtpServer);
                cbEmailServers.SelectedItem = dummySmtpServer;
            }
        }

        /// <summary>
        /// If every control is empty or unchecked, the item is detached from the alarm setting and
        /// dropped. Otherwise the item is created if needed and overwritten from the controls.
        /// </summary>
        private void UpdateRepository()
        {
            // get the selected server
            SmtpDeviceDataObject smtpServer = null;
            // The cast gives null when nothing is selected, which leaves smtpServer null.
            SmtpDeviceItem smtpServerItem = this.cbEmailServers.SelectedItem as SmtpDeviceItem;
            if (smtpServerItem != null)
            {
                smtpServer = smtpServerItem.Tag;
            }

            bool checkBoxesUnselected = true;

            if (chkEMail.Checked ||
                (this.txtMailRec.Text != "") ||
                (this.txtText.Text != "") ||
                chkDate.Checked ||
                chkPriority.Checked ||
                chkAlarmTitle.Checked ||
                chkDevice.Checked)
            {
                checkBoxesUnselected = false;
            }

            if (checkBoxesUnselected && (notificationSettings != null))
            {
                alarmSettings.AlarmNotificationSettings = null;

                // The item is removed from the broker only when the broker holds it. A new item
                // that was never registered is simply discarded.
                if (broker.GetObjectById(DataObject.GetObjectId(notificationSettings)) != null)
                {
                    broker.Remove(notificationSettings);
                }
                notificationSettings = null;
            }
            else if (!checkBoxesUnselected)
            {
                if (notificationSettings == null)
                {
                    notificationSettings = new AlarmNotificationItem();
                    // Set notification settings in settings object to make it change detectable                    
                    alarmSettings.AlarmNotificationSettings = notificationSettings;
                }

                // With email unchecked the item is still kept, but the other fields are cleared.
                // For example, Email off with Date checked stores Date false and empty text.
                notificationSettings.Email = this.chkEMail.Checked;
                notificationSettings.SmtpServer = this.chkEMail.Checked ? smtpServer : null;
                notificationSettings.EmailRecipients = this.chkEMail.Checked ? this.txtMailRec.Text : string.Empty;
                notificationSettings.NotificationText = this.chkEMail.Checked ? txtText.Text : string.Empty;
                notificationSettings.Date = this.chkEMail.Checked && chkDate.Checked;
                notificationSettings.Priority = this.chkEMail.Checked && chkPriority.Checked;
                notificationSettings.AlarmTitle = this.chkEMail.Checked && chkAlarmTitle.Checked;
                notificationSettings.Device = this.chkEMail.Checked && chkDevice.Checked;
            }
        }
        #endregion
    }
}
