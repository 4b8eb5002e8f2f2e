// Stand-in for the native audio decoder of Ixdalin.Vms.Client.OpClient.VideoComp (the C++/CLI half of the
// assembly whose managed fragment is part 085). Only the members 085, 062 and 063 call; it decodes nothing and puts
// out no sound: it keeps the archive it is to play and the volume, as the native decoder would hand them on.
namespace Ixdalin.Vms.Client.OpClient.VideoComp
{
    /// <summary>Stand-in for the native DiBos audio decoder an audio control owns through its AudioDecoderControl.</summary>
    public class AudioDecoderWrapper
    {
        private object archive;
        private object archiveInfo;
        private double volume = 1.0;

        /// <summary>Sets the archive (and its info) whose audio is played; null, null stops playback.</summary>
        public void InitArchive(object archive, object archiveInfo)
        {
            this.archive = archive;
            this.archiveInfo = archiveInfo;
        }

        public void SetVolume(double volume)
        {
            this.volume = volume;
        }

        /// <summary>Shuts the decoder down: it lets go of its archive.</summary>
        public void UnInit()
        {
            InitArchive(null, null);
        }
    }
}
