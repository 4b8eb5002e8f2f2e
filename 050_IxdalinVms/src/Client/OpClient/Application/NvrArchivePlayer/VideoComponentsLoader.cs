using log4net;

namespace Ixdalin.Vms.Client.OpClient.Application.NvrArchivePlayer
{
	/// <summary>
	/// Loads the video components (the player's video rendering) and unloads them at the end. No video
	/// component ships with this build, so there is nothing to load.
	/// </summary>
	internal class VideoComponentsLoader
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(VideoComponentsLoader));

		public void Load()
		{
			Log.Info("Video components: none to load.");
		}

		public void Unload()
		{
		}
	}
}
