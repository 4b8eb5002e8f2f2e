/*
 * Creates the audio control for playback video content whose camera is a DiBos camera data object,
 * wrapping that content in a DibosPlaybackAudioControl; both members are reachable only through
 * IAudioControlFactory.
 */
namespace Ixdalin.Vms.Client.OpClient.Dibos.Dibos80.Audio
{
   using Ixdalin.Vms.Client.OpClient.Audio.AudioMgr;
   using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
   using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
   using Ixdalin.Vms.Client.OpClient.Dibos.CameoContent.Audio;
   using ObjectRepository.Packages.Dibos;

   internal class DibosPlaybackAudioControlFactory : IAudioControlFactory
   {
      bool IAudioControlFactory.WorksWith( ICameoContent content )
      {
         // The cast to IVideoCameoContent runs only after the playback check passes, so content of
         // any other type returns false.
         return content is IPlaybackVideoCameoContent && ((IVideoCameoContent)content).Camera is DiBosCameraDataObject;
      }

      IAudioControl IAudioControlFactory.Create( ICameoContent content )
      {
         return new DibosPlaybackAudioControl( (IPlaybackVideoCameoContent)content );
      }
   }
}
