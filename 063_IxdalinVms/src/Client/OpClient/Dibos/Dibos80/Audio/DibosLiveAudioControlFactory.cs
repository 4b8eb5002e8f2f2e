/*
 * Creates live audio controls for cameo content whose displayable yields a DiBos camera data
 * object, handing that camera to DibosLiveAudioControl.
 */
namespace Ixdalin.Vms.Client.OpClient.Dibos.Dibos80.Audio
{
   using ObjectRepository.Packages.Dibos;
   using Ixdalin.Vms.Client.OpClient.Audio.AudioMgr;
   using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;

   public class DibosLiveAudioControlFactory : IAudioControlFactory
   {
      public bool WorksWith(ICameoContent content)
      {
         // Null content returns false instead of throwing.
         return (content != null) && (content.CameoDisplayable.Extract<DiBosCameraDataObject>() != null);
      }

      public IAudioControl Create(ICameoContent content)
      {
         var camera = content.CameoDisplayable.Extract<DiBosCameraDataObject>();
         return new DibosLiveAudioControl(camera);
      }
   }
}
