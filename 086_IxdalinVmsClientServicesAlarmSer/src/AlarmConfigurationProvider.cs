using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Client.Services.AlarmService;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.UserService;
using Ixdalin.Vms.Shared.UserService.Objects;
using ObjectRepository;
using ObjectRepository.Packages.SystemSettings;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Client.OpClient.Infrastructure.UIStatemachine;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Resources;
using System;

namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    /// <summary>
    ///     Provides the alarm configuration to signal handlers.
    /// </summary>
    internal class AlarmConfigurationProvider : IAlarmConfigurationProvider
    {
        #region Variables

        private readonly IObjectBroker broker;
        private readonly IUserPermissions userPermissions;
        private readonly IMultisiteStatusProvider multisiteStatusProvider;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="AlarmConfigurationProvider" /> class.
        /// </summary>
        /// <param name="broker">The <see cref="IObjectBroker">Objectbroker</see> class.</param>
        /// <param name="userPermissions">The <see cref="IUserPermissions">UserPermission</see> class.</param>
        /// <param name="multisiteStatusProvider">Tells whether Multisite capability is enabled</param>
        private AlarmConfigurationProvider(IObjectBroker broker, IUserPermissions userPermissions,
            IMultisiteStatusProvider multisiteStatusProvider)
        {
            ArgumentGuard.VerifyNullObject(broker, "broker");
            ArgumentGuard.VerifyNullObject(userPermissions, "userPermissions");
            ArgumentGuard.VerifyNullObject(multisiteStatusProvider, "multisiteStatusProvider");
            this.broker = broker;
            this.userPermissions = userPermissions;
            this.multisiteStatusProvider = multisiteStatusProvider;
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     The InterruptScreenSaver
        /// </summary>
        public bool InterruptScreenSaver
        {
            get { return userPermissions.InterruptScreenSaver; }
        }

        /// <summary>
        ///     Returns the AlarmMode: User or Enable
        /// </summary>
        public AlarmMode AlarmMode
        {
            get { return userPermissions.AlarmMode; }
        }

        /// <summary>
        ///     Gets the <see cref="AlarmDisplayMode" /> from the system global settings.
        /// </summary>
        public AlarmDisplayMode AlarmDisplayMode
        {
            get
            {
                // In multisite mode the setting comes from the main server's extent, otherwise
                // from the local system settings package, so both sources must keep the same data
                // object type.
                var systemSettings = multisiteStatusProvider.IsMultisiteEnabled
                    ? broker.GetMainServerExtent(typeof(SystemSettingsDataObject)).GetFirst<SystemSettingsDataObject>()
                    : SystemSettingsPackage.SystemSettings(broker);

                // With no settings object available the display falls back to simple alarms
                // instead of throwing.
                if (systemSettings == null)
                {
                    return AlarmDisplayMode.SimpleAlarms;
                }
                // A true multi-row flag maps to SimpleAlarms and a false flag maps to
                // ToplineAlarms, so callers must not read this as a one-to-one name match.
                return systemSettings.MultiRowAlarmDisplay
                         ? AlarmDisplayMode.SimpleAlarms
                         : AlarmDisplayMode.ToplineAlarms;
            }
        }

        /// <summary>
        ///     Gets the number of max. allowed alarm cameos from the system global settings.
        ///     ATTENTION as long as Multisite does not support this parameter in the server config, a fake value is returned for Multisite.
        /// </summary>
        public int AlarmMaxCameos
        {
            get
            {
                // The settings are read before the multisite check, so the broker is queried even
                // when the result is discarded.
                var systemSettings = SystemSettingsPackage.SystemSettings(broker);
                // Multisite mode and missing settings both yield the fixed value 5, whatever the
                // configured value is.
                if (multisiteStatusProvider.IsMultisiteEnabled || systemSettings == null)
                {
                    return 5;
                }
                return systemSettings.AlarmMaxCameos;
            }
        }

        /// <summary>
        ///     Gets the number of repeat count for the alarm audio for this user.
        /// </summary>
        public int AlarmAudioRepeatTime
        {
            get { return userPermissions.AlarmAudioRepeatTime; }
        }

        /// <summary>
        ///     Gets the indication whether for this user the alarm audio must repeat itself.
        /// </summary>
        public bool RepeatAlarmAudio
        {
            get { return userPermissions.RepeatAlarmAudio; }
        }

        /// <summary>
        ///     Gets the alarm playback rewind time for this user.
        /// </summary>
        public int AlarmPlaybackRewindTime
        {
            get { return userPermissions.AlarmPlaybackRewindTime; }
        }

        /// <summary>
        /// Returns wether the alarm should be automatically displayed or not( In Selection/In Display / None).
        /// An alarm is determined to be "Automatic" based on the user priority set for this user for the instant playback (for alarms that have occured in live mode but are diplayed in playback mode).
        /// </summary>
        public bool IsAutoPopupAlarm(IAlarmItem alarm)
        {
            // The UI state is read twice; a state change between the reads can make both flags
            // false, and the method then returns false.
            var isInLiveMode = (UIState.Live == UIStatemachine.Instance.State);
            var isInPlaybackMode = (UIState.PlaybackPreview == UIStatemachine.Instance.State);
            // A lower priority number passes more easily: with a live limit of 3, priorities 1 to
            // 3 pop up and 4 does not. Any state other than Live or PlaybackPreview never pops up.
            if ((isInLiveMode && alarm.Descriptor.Priority <= userPermissions.LiveAlarmPriority)
                || (isInPlaybackMode && alarm.Descriptor.Priority <= userPermissions.PlaybackAlarmPriority))
                return true;

            return false;
        }

        /// <summary>
        /// Given the resource ID and the server Id, returns the display name of the underlying resource.
        /// </summary>
        public string GetResourceDisplayname(Guid resourceId, Guid serverId)
        {
            var resource = broker.GetObjectById<ResourceDataObject>(resourceId, serverId);
            // An unknown resource or one without a display name yields an empty string, never
            // null.
            return resource?.DisplayName ?? string.Empty;
        }

        #endregion
    }
}
