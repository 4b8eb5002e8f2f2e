/*
 * Keeps the passwords of source configuration devices in step with their model entries in
 * MainModel.ConfigurationDevices. UpdatePasswords writes the model's values onto the source
 * devices where they differ, and HasPasswordsPendingChanges returns whether any of the same
 * comparisons differ. Both walk the whole dictionary, comparing the network password on every
 * entry and the user and live passwords only where the source implements the matching interface.
 */
#region

using System;
using System.Net;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Dvr;

#endregion

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    public static class UpdateRelatedConfigurationDevicesTaskHelper
    {
        /// <summary>
        /// Update the passwords of the configuration devices
        /// </summary>
        public static void UpdatePasswords(MainModel mainModel)
        {
            if (mainModel == null)
            {
                throw new ArgumentNullException("mainModel");
            }

            foreach (var deviceDatas in mainModel.ConfigurationDevices)
            {
                // When the network password differs, two independent writes may follow, and a
                // source implementing neither interface keeps its old password.
                if (deviceDatas.Key.NetworkCredential.Password != deviceDatas.Value.Password)
                {
                    var credentialsDevice = deviceDatas.Key as ISupportSetCredentials;

                    if (credentialsDevice != null)
                    {
                        // The user name comes from the created device, so a changed user name is
                        // written back only together with a changed password.
                        credentialsDevice.SetNetworkCredential(
                            new NetworkCredential(deviceDatas.Value.Device.UserName, deviceDatas.Value.Password));
                    }

                    var dvrServer = deviceDatas.Key as IDvrServer;

                    if (dvrServer != null)
                    {
                        // A DVR server receives the model's network password as its UserPassword,
                        // not the model's UserPassword.
                        dvrServer.UserPassword = deviceDatas.Value.Password;
                    }
                }

                // User and live passwords are checked on every entry, whether or not the network
                // password differed.
                var cam = deviceDatas.Key as IUserPasswordDevice;

                if (cam != null && cam.UserPassword != deviceDatas.Value.UserPassword)
                {
                    cam.UserPassword = deviceDatas.Value.UserPassword;
                }

                var encoder = deviceDatas.Key as ILivePasswordDevice;

                if (encoder != null && encoder.LivePassword != deviceDatas.Value.LivePassword)
                {
                    encoder.LivePassword = deviceDatas.Value.LivePassword;
                }
            }
        }

        /// <summary>
        /// Checks for pending password changes
        /// </summary>
        public static bool HasPasswordsPendingChanges(MainModel mainModel)
        {
            if (mainModel == null)
            {
                throw new ArgumentNullException("mainModel");
            }

            foreach (var deviceDatas in mainModel.ConfigurationDevices)
            {
                // Network, user and live passwords are all compared here, matching what
                // UpdatePasswords writes back.
                if (deviceDatas.Key.NetworkCredential.Password != deviceDatas.Value.Password)
                {
                    // The method returns on the first difference found, so the remaining entries
                    // are not checked.
                    return true;
                }

                var cam = deviceDatas.Key as IUserPasswordDevice;

                if (cam != null && cam.UserPassword != deviceDatas.Value.UserPassword)
                {
                    return true;
                }

                var encoder = deviceDatas.Key as ILivePasswordDevice;

                if (encoder != null && encoder.LivePassword != deviceDatas.Value.LivePassword)
                {
                    return true;
                }
            }

            // An empty dictionary, or one where every comparison matches, reports no pending
            // changes.
            return false;
        }
    }
}
