/*
 * Base for audio controls whose connection completes later. Enabling records the flag and hands
 * off to the subclass hook, which reports back through ConnectionSucceeded or ConnectionFailed.
 * Success stores the presenter and its volume control, activates it and signals enabled. Disabling
 * deactivates any stored presenter and signals disabled. Presenter exceptions are logged, and
 * activation failures also raise the connection error.
 */
using System;
using Ixdalin.Cctv.VideoApi.StreamPresentation;
using Ixdalin.Vms.Client.OpClient.Audio.AudioMgr;
using log4net;

namespace Ixdalin.Vms.Client.OpClient.VideoApi.Audio
{
    internal abstract class VideoApiAudioControlBase : AudioControlBase
    {
        private readonly ILog logger = LogManager.GetLogger(typeof (VideoApiAudioControlBase));
        private readonly IVolumeControlManager volumeControlManager;
        private IVolumeControl volumeControl;
        private IStreamPresenter audioStreamPresenter;
        private bool enabled;

        protected abstract void EnableVideoApiAudioAsynchronously();

        public VideoApiAudioControlBase(IVolumeControlManager volumeControlManager)
        {
            this.volumeControlManager = volumeControlManager;
        }

        protected bool Enabled
        {
            get { return this.enabled; }
        }

        public override void EnableAudioAsynchronously()
        {
            this.logger.DebugFormat("Enable Audio '{0}'", this);
            // Set before the hook runs, so Enabled already reads true inside the subclass and its
            // callbacks.
            this.enabled = true;
            this.EnableVideoApiAudioAsynchronously();
        }

        public override void DisableAudioAsynchronously()
        {
            this.logger.DebugFormat("Disable Audio '{0}'", this);
            this.enabled = false;
            // No presenter exists until a connection has succeeded; OnDisabled is raised either
            // way, and a deactivation exception is only logged.
            if (null != this.audioStreamPresenter)
            {
                try
                {
                    this.audioStreamPresenter.Deactivate();
                }
                catch (StreamPresenterException exception)
                {
                    this.logger.Error("Exception while deactivating AudioStreamPresenter", exception);
                }
            }
            this.OnDisabled();
        }

        public override double Volume
        {
            set
            {
                if (this.volumeControl != null)
                {
                    // The fractional volume is scaled to an integer percentage, e.g. 0.75 becomes
                    // 75; until a connection supplies a volume control the value is dropped.
                    this.volumeControl.Volume = (uint) (value*100);
                }
            }
        }

        protected void ConnectionSucceeded(IStreamPresenter newAudioStreamPresenter)
        {
            // Presenter and volume control are stored before Activate, so a later disable still
            // deactivates this presenter even when activation threw.
            this.audioStreamPresenter = newAudioStreamPresenter;
            this.volumeControl = this.volumeControlManager.GetVolumeControl(newAudioStreamPresenter);
            try
            {
                this.audioStreamPresenter.Activate();
                this.OnEnabled();
            }
            catch (StreamPresenterException exception)
            {
                this.logger.Error("Exception while activating AudioStreamPresenter", exception);
                this.OnError(Resources.IDS_CONNECTION_TO_AUDIO_FAILED);
            }
        }

        protected void ConnectionFailed()
        {
            this.OnError(Resources.IDS_CONNECTION_TO_AUDIO_FAILED);
        }
    }
}
