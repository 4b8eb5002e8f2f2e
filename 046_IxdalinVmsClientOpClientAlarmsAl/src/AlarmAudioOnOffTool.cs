/*
 * A toolbar toggle for muting alarm audio. Its constructor resolves the controller, the alarm
 * service and the selection provider from the service provider and hands itself to the controller,
 * which then sets Muted whenever the mute state changes. Executing the tool flips the mute through
 * the controller. Alarm events, selection changes and mute changes all raise OnChanged.
 */
using Ixdalin.Vms.Client.Services.AlarmService;
using Ixdalin.Vms.Shared.UserService;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using Ixdalin.IoCServiceProvider;
using Ixdalin.HostApplication.Api;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmAudio
{
    internal class AlarmAudioOnOffTool : Tool
    {
        #region Private Fields

        private readonly AlarmAudioController alarmAudioController;

        private readonly IAlarmService alarmService;

        private readonly IAlarmSelectionProvider alarmSelectionProvider;

        private readonly bool isVisible;

        private bool muted;

        #endregion

        #region Constructors

        public AlarmAudioOnOffTool()
        {
            alarmAudioController = ServiceProvider.GetObject<AlarmAudioController>();
            alarmService = ServiceProvider.GetObject<IAlarmService>();
            alarmSelectionProvider = ServiceProvider.GetObject<IAlarmSelectionProvider>();
            // Visibility is fixed at construction from the user's AlarmProcessing permission.
            isVisible = ServiceProvider.GetObject<IUserPermissions>().AlarmProcessing;
            // Registers this instance with the controller, replacing any tool it held before.
            alarmAudioController.AlarmAudioOnOffTool = this;
            RegisterEvents();
        }

        #endregion

        #region Public Methods

        public override void Execute()
        {
            // Muted is read before the call because the controller's Mute or UnMute flips it.
            if (Muted)
            {
                alarmAudioController.UnMute();
            }
            else
            {
                alarmAudioController.Mute();
            }
            OnChanged();
        }

        #endregion

        #region Properties

        public override bool IsChecked
        {
            get { return Muted; }
        }

        public override bool IsEnabled
        {
            // The toggle can be used only while AlarmCount is not zero.
            get { return alarmService.AlarmCount != 0; }
        }

        public override bool IsVisible
        {
            get { return isVisible; }
        }

        public bool Muted
        {
            get { return muted; }
            set
            {
                muted = value;
                // Each assignment raises OnChanged, even when the value is unchanged.
                OnChanged();
            }
        }

        #endregion

        #region Private Methods

        private void RegisterEvents()
        {
            alarmService.Alarm += alarmService_Alarm;
            alarmSelectionProvider.SelectionChanged += alarmSelectionProvider_SelectionChanged;
            OnChanged();
        }
        
        private void alarmService_Alarm(IAlarmItem obj)
        {
            OnChanged();
        }

        private void alarmSelectionProvider_SelectionChanged(object sender, System.EventArgs e)
        {
            OnChanged();
        }
        #endregion
    }
}
