/*
 * Supplies live audio for one DiBos camera. EnableAudioAsynchronously asks the server manager for
 * a proxy and receives a ticket; the available callback later fetches the camera's live audio
 * controller and raises the enabled signal. The not-available callback and
 * DisableAudioAsynchronously clear that controller and raise the disabled signal. The decoder and
 * ticket are shared state guarded by syncRoot, and Dispose releases the proxy request and the
 * decoder; after that, the null decoder suppresses further enable and disable signals.
 */
namespace Ixdalin.Vms.Client.OpClient.Dibos.Dibos80.Audio
{
   using Ixdalin.Vms.Client.OpClient.Audio.AudioMgr;
   using interop.jobserver;
   using Ixdalin.Vms.Client.OpClient.VideoComp;
   using Ixdalin.Vms.Core.DibosManager;
   using ObjectRepository.Packages.Dibos;

   internal class DibosLiveAudioControl : AudioControlBase
   {
      /// <summary>
      /// Zero until RequestDibosServerProxy assigns it, and zero again after Dispose releases the
      /// proxy; callbacks carrying a different non-zero ticket are ignored.
      /// </summary>
      private int dibosServerProxyTicketID;

      private readonly object syncRoot = new object();

      /// <summary>
      /// Set to null only in Dispose, so a null decoder marks this control as disposed for the
      /// enable, disable and volume paths.
      /// </summary>
      private AudioDecoderControl audioDecoder = new AudioDecoderControl();

      private AudioDecoderWrapper audioDecoderWrapper;

      private IAudioCtrl audioCtrl;

      private readonly DibosDescriptor descriptor;
      private readonly long dibosCamId;

      public DibosLiveAudioControl( DiBosCameraDataObject camera )
      {
         audioDecoderWrapper = audioDecoder.GetAudioDecoderWrapper();
         dibosServerProxyTicketID = 0;

         this.descriptor = new DibosDescriptor( camera.DiBosServer.NetworkAddress, camera.DiBosServer.UserName, camera.DiBosServer.UserPassword);
         this.dibosCamId = camera.DibosId;
      }

      private void EnableAudio()
      {
         // Only the disposal check is locked; OnEnabled is raised outside the lock.
         lock (syncRoot)
         {
            if (audioDecoder == null)
            {
               return;
            }
         }

         base.OnEnabled();
      }

      private void DisableAudio()
      {
         lock (syncRoot)
         {
            if (audioDecoder == null)
            {
               return;
            }
         }

         base.OnDisabled();
      }

      /// <summary>Releases the unmanaged resources and, optionally, releases the managed resources.</summary>
      /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
      protected override void Dispose(bool disposing)
      {
         try
         {
            if (!IsDisposed)
            {
               if (disposing)
               {
                  lock (syncRoot)
                  {
                     if (dibosServerProxyTicketID != 0)
                     {
                        // Passes the same descriptor and callback pair that
                        // EnableAudioAsynchronously registered.
                        DibosServerManager.ReleaseDibosServerProxy(this.descriptor
                           , OnDibosServerProxyAvailable
                           , OnDibosServerProxyNotAvailabe
                           );
                        dibosServerProxyTicketID = 0;
                     }
                     if (audioDecoder != null)
                     {
                        audioDecoderWrapper = null;
                        audioDecoder.Dispose();
                     }
                     audioDecoder = null;
                  }
                  audioCtrl = null;
               }
            }
         }
         finally
         {
            // Runs in finally so base disposal still happens if releasing the proxy or disposing
            // the decoder throws.
            base.Dispose(disposing);
         }
      }

      private void OnDibosServerProxyAvailable(DibosDescriptor desc, int ticketID, DibosServerProxyBase proxy)
      {
         // A callback is accepted when its ticket is 0 or equals ours; for example, ticket 7 is
         // ignored while ours is 5.
         if (ticketID != 0 && ticketID != dibosServerProxyTicketID)
         {
            return;
         }
         if (desc.NetworkAddress != descriptor.NetworkAddress)
         {
            return;
         }
         // A controller already held means this is a repeated availability notice, so enabled is
         // raised once per acquisition.
         if (audioCtrl != null)
         {
            return;
         }
         // Assumes the manager hands back a live-and-archive proxy; any other proxy type makes
         // this cast throw.
         var dibosServerProxy = (DibosServerProxyLiveAndArchive)proxy;

         audioCtrl = dibosServerProxy.GetLiveItemByDibosId(this.dibosCamId).GetAudioCtrl();
         EnableAudio();
      }

      private void OnDibosServerProxyNotAvailabe(DibosDescriptor desc)
      {
         if (desc.NetworkAddress != descriptor.NetworkAddress)
         {
            return;
         }
         // Disabled is raised only if a controller was actually held.
         if (audioCtrl == null)
         {
            return;
         }
         audioCtrl = null;
         DisableAudio();
      }

      public override double Volume
      {
         set
         {
            lock (syncRoot)
            {
               if (audioDecoder != null)
               {
                  // Volume is forwarded only while the decoder is alive.
                  audioDecoderWrapper?.SetVolume(value);
               }
            }
         }
      }

      public override void EnableAudioAsynchronously()
      {
         // attempt to get control from server
         DibosServerManager.RequestDibosServerProxy(
            this.descriptor, 
            out dibosServerProxyTicketID, OnDibosServerProxyAvailable, OnDibosServerProxyNotAvailabe);
      }

      public override void DisableAudioAsynchronously()
      {
         // Drops the controller and raises disabled, but the proxy ticket stays until Dispose.
         audioCtrl = null;
         DisableAudio();
      }
   } // class DibosLiveAudioControl() 
} 
