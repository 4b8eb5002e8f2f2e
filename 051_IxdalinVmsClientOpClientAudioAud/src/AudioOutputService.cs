/*
 * Keeps track of the speaker that belongs to the selected cameo's camera and exposes it as the
 * current audio output. After application start, each change of selected cameo content and each
 * reconnect of the tracked proxy runs UpdateAudioOutput, which clears the old proxy and output,
 * looks up a speaker and asks the asynchronous connector to connect to it. A successful connection
 * stores the proxy and its audio stream receiver and raises SelectedOutputChanged. A lost
 * connection clears only the output and keeps the proxy, so a later reconnect of that proxy can
 * still be recognised. A request counter ensures that only the latest connection attempt can set
 * the output.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Shared.VideoApi.Support;
using log4net;
using System;

namespace Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom
{
	internal interface IAudioOutputService
	{
		event EventHandler SelectedOutputChanged;

		IDeviceComponent SelectedAudioOutput { get; }
	}

	internal class AudioOutputService : IAudioOutputService
	{
		private readonly ILog logger = LogManager.GetLogger(typeof(AudioOutputService));

		private readonly IDeviceConfigurationService deviceConfigurationService;

		private readonly IAsyncDeviceProxyConnector deviceProxyConnector;

		private readonly ConnectionDataFactory connectionDataFactory;

		private IDeviceProxy deviceProxy;

		private IDeviceComponent audioOutput;

		/// <summary>
		/// Incremented by every UpdateAudioOutput; each connection attempt captures its value so
		/// that late results of older attempts are dropped.
		/// </summary>
		private int connectionRequest;

		public event EventHandler SelectedOutputChanged;

		public IDeviceComponent SelectedAudioOutput => audioOutput;

		/// <summary>
		/// Health events are hooked at once, while cameo tracking and the first speaker lookup wait
		/// for the application's Started event.
		/// </summary>
		public AudioOutputService(IApplication application, IDeviceConfigurationService deviceConfigurationService, IAsyncDeviceProxyConnector deviceProxyConnector, IDeviceProxyHealthManager healthManager, ConnectionDataFactory connectionDataFactory)
		{
			this.deviceConfigurationService = deviceConfigurationService;
			this.connectionDataFactory = connectionDataFactory;
			this.deviceProxyConnector = deviceProxyConnector;
			healthManager.DeviceProxyConnectionLost += healthManager_DeviceProxyConnectionLost;
			healthManager.DeviceProxyReconnected += healthManager_DeviceProxyReconnected;
			application.Started += application_Started;
		}

		private void application_Started(object sender, EventArgs e)
		{
			CameoService.SelectedCameoContentChanged += CameoService_SelectedCameoContentChanged;
			UpdateAudioOutput();
		}

		private void CameoService_SelectedCameoContentChanged(ICameo cameo, ICameoContent oldContent)
		{
			UpdateAudioOutput();
		}

		private void ConnectionSucceeded(object sender, ConnectionSucceededEventArgs args)
		{
			logger.DebugFormat("Speaker connected, now retrieving component");
			this.deviceProxy = args.DeviceProxy;
			// The output is set only if the proxy offers an IAudioStreamReceiver with number 1;
			// otherwise the proxy is stored but the output stays null and no change event fires.
			if (DeviceComponentAccessService.TryGetComponent(this.deviceProxy, 1, out IAudioStreamReceiver component))
			{
				logger.DebugFormat("Successfully connected Component and Speaker");
				audioOutput = (IDeviceComponent)component;
				FireChanged();
			}
			else
			{
				logger.DebugFormat("Unable to find component for speaker");
			}
		}

		private void ConnectionFailed(object sender, ConnectionFailedEventArgs args)
		{
			logger.DebugFormat("Failed to connect to speaker (Reason: {0})", args.Reason);
		}

		private void healthManager_DeviceProxyReconnected(object sender, DeviceProxyEventArgs e)
		{
			// Reacts only to the proxy this service connected to; while no proxy is stored, for
			// example right after UpdateAudioOutput reset it, such events are ignored.
			if (!(this.deviceProxy == null) && !(e.DeviceProxy != this.deviceProxy))
			{
				logger.DebugFormat("Regained connection to speaker (IP: {0}), going to reconnect", e.DeviceProxy.DeviceData.IpAddress);
				UpdateAudioOutput();
			}
		}

		private void healthManager_DeviceProxyConnectionLost(object sender, DeviceProxyEventArgs e)
		{
			if (!(this.deviceProxy == null) && !(e.DeviceProxy != this.deviceProxy))
			{
				logger.DebugFormat("Lost connection to speaker (IP: {0})", e.DeviceProxy.DeviceData.IpAddress);
				ResetOutput();
			}
		}

		private void UpdateAudioOutput()
		{
			// Bumping the counter first invalidates any attempt still in flight: with the counter
			// at 1, switching cameo makes it 2, and a success for attempt 1 that arrives later is
			// discarded by the check in ConnectToSpeaker.
			connectionRequest++;
			ResetProxy();
			ResetOutput();
			ISpeaker speaker = GetSpeaker(CameoService.SelectedCameo);
			if (speaker != null)
			{
				ConnectToSpeaker(speaker);
			}
		}

		private void ResetProxy()
		{
			this.deviceProxy = null;
		}

		private void ResetOutput()
		{
			// The event fires only on a real change from an output to none, so repeated resets
			// raise no duplicate events.
			if (audioOutput != null)
			{
				audioOutput = null;
				FireChanged();
			}
		}

		private void ConnectToSpeaker(ISpeaker speaker)
		{
			logger.DebugFormat("Trying to connect speaker for selected cameo");
			int request = connectionRequest;
			// Only success is filtered by request number; the lambda compares the captured local
			// copy against the current field value.
			ConnectionFeedback connectionFeedback = new ConnectionFeedback((s, a) => { if (request == connectionRequest) ConnectionSucceeded(s, a); }, ConnectionFailed);
			deviceProxyConnector.GetConnected(connectionDataFactory.Create(speaker), connectionFeedback);
		}

		private ISpeaker GetSpeaker(ICameo cameo)
		{
			// Returns null, so no connection is attempted, when the audio tool is missing or
			// invalid, the content is empty, or the content is not video content.
			if (cameo.AudioTool == null)
			{
				return null;
			}
			if (cameo.AudioTool.State == CameoToolState.Invalid)
			{
				return null;
			}
			if (cameo.Content == null)
			{
				return null;
			}
			if (!(cameo.Content is IVideoCameoContent videoCameo))
			{
				return null;
			}
			return deviceConfigurationService.GetSpeaker(videoCameo.Camera, cameo.Content.CameoDisplayable.StreamingProtocol);
		}

		private void FireChanged()
		{
			if (this.SelectedOutputChanged != null)
			{
				this.SelectedOutputChanged(this, EventArgs.Empty);
			}
		}
	}
}
