/*
 * Blocks removal of an SMTP device while any alarm notification item in the latest object
 * repository still refers to it as its SMTP server. The constructor hooks a handler onto the
 * factory's before-remove event, and that handler informs the user and sets Cancel.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication;
using Ixdalin.Vms.Config.Resource;
using Ixdalin.Vms.Shared.Email;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Smtp;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Config
{
    public class SmtpMenu : MenuProvider
    {
        #region Constructors

        public SmtpMenu()
        {
            MenuProviderFactory.BeforeRemoveEvent += MenuProviderFactory_BeforeRemoveEvent;
        }

        #endregion

        #region Methods

        public Menu Menu(Object tag)
        {
            return null;
        }

        private void MenuProviderFactory_BeforeRemoveEvent(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The sender is the object about to be removed; removals of anything other than an
            // SMTP device are left alone.
            SmtpDeviceDataObject smtpDevice = sender as SmtpDeviceDataObject;

            if (smtpDevice == null)
            {
                return;
            }

            // An earlier handler has already vetoed the removal, so the query and the message are
            // skipped.
            if (e.Cancel)
            {
                return;
            }
            var broker = ObjectRepositoryAccess.Latest;
            var foundData = (ICollection)broker[typeof(AlarmNotificationItem)].Filter("SmtpServer", new object[] { smtpDevice });
            if (foundData.Count > 0)
            {
                Ixdalin.HostApplication.GuiHost.MessageBox.ShowInformation(Resources.IDS_SMTP_NOT_REMOVABLE);
                e.Cancel = true;
            }
        }
        #endregion
    }
}
