/*
 * Provides the local microphone as an audio stream source. At construction it connects
 * synchronously to the local device and looks up the audio stream component whose number comes
 * from the MicrophoneInputNr setting; if none is found, Available is false. Source fetches a live
 * stream from that component on each access.
 */
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.Utilities;
using log4net;
using System;

namespace Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom
{
	internal class LocalAudioSourceProvider
	{
		private readonly ILog logger = LogManager.GetLogger(typeof(LocalAudioSourceProvider));

		private readonly ILiveStreamAccessor streamAccessor;

		private readonly ILiveStreamSkilled streamSkilled;

		private int microphoneInputNr = -1;

		internal bool Available => streamSkilled != null;

		internal object Source => streamAccessor.GetStream(streamSkilled, NullStreamStyle.Instance);

		private LocalAudioSourceProvider(ISyncDeviceProxyConnector deviceProxyConnector, ILiveStreamAccessor streamAccessor)
		{
			this.streamAccessor = streamAccessor;
			DeviceComponentAccessService.TryGetComponent<ILiveStreamSkilled, IAudioStreamSkilled>(deviceProxyConnector.GetConnected(new ConnectingData("127.0.0.1", "", "LOCAL_PC")), GetLocalMicrophoneInputNr(), out streamSkilled);
		}

		private int GetLocalMicrophoneInputNr()
		{
			// A value of -1 means not yet read. An unparsable setting such as "abc" falls back to
			// 1 and is logged, while a missing or empty setting leaves -1, which is returned as
			// the input number.
			if (microphoneInputNr == -1)
			{
				string inputString = ConfigReader.GetString("MicrophoneInputNr", string.Empty);
				if (!string.IsNullOrEmpty(inputString))
				{
					try
					{
						microphoneInputNr = Convert.ToInt32(inputString);
					}
					catch
					{
						microphoneInputNr = 1;
						logger.ErrorFormat("Cannot parse MicrophoneInputNr from application configuration, using default device ({0})", microphoneInputNr);
					}
				}
			}
			return microphoneInputNr;
		}
	}
}
