/*
 * Streams the local microphone to the currently selected audio output. Enable asks the presenter
 * factory for a presenter that joins the output service's selected output with the local audio
 * source and activates it; Disable deactivates it and drops the reference.
 */
using Ixdalin.Cctv.VideoApi.StreamPresentation;

namespace Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom.IntercomControls
{
	internal class MicToSpeakerIntercomControl : IntercomControlBase
	{
		private IStreamPresenter currentStreamPresenter;

		private readonly IAudioOutputService audioOutputService;

		private readonly LocalAudioSourceProvider localAudioSourceProvider;

		private readonly IStreamPresenterFactory streamPresenterFactory;

		public MicToSpeakerIntercomControl(IAudioOutputService audioOutputService, LocalAudioSourceProvider localAudioSourceProvider, IStreamPresenterFactory streamPresenterFactory)
		{
			this.audioOutputService = audioOutputService;
			this.streamPresenterFactory = streamPresenterFactory;
			this.localAudioSourceProvider = localAudioSourceProvider;
		}

		protected override void Enable()
		{
			currentStreamPresenter = streamPresenterFactory.DoMake(audioOutputService.SelectedAudioOutput, localAudioSourceProvider.Source);
			currentStreamPresenter.Activate();
		}

		protected override void Disable()
		{
			if (currentStreamPresenter == null)
			{
				return;
			}
			// A StreamPresenterException while deactivating is swallowed so that the reference is
			// still cleared and the control can be enabled again.
			try
			{
				currentStreamPresenter.Deactivate();
			}
			catch (StreamPresenterException)
			{
			}
			currentStreamPresenter = null;
		}
	}
}
