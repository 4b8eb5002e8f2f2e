using log4net;

namespace Ixdalin.Vms.Client.OpClient.Application.NvrArchivePlayer
{
	/// <summary>
	/// Loads the video decoder libraries the player's cameos decode with, and unloads them at the end.
	/// No decoder library ships with this build, so there is nothing to load.
	/// </summary>
	internal class DecoderLibraryLoader
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(DecoderLibraryLoader));

		public void Load()
		{
			Log.Info("Decoder libraries: none to load.");
		}

		public void Unload()
		{
		}
	}
}
