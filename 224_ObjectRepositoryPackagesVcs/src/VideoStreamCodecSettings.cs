using System;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Packages.Vcs
{
    /// <summary>
    /// Stores bits for configuration of encoder codec.
    /// New codec options are represented as a separate bit. This approach has been chosen instead of storing
    /// codec options as a single int in encoder to have back-compatibility with VMS 4.1 for CABAC and Mirror Mode.
    /// </summary>
    public class VideoStreamCodecSettings : IVideoStreamCodecSettings
    {
        private readonly VcsStreamCodecSettingsDataObject settings;

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoStreamCodecSettings"/> class.
        /// </summary>
        /// <param name="settings">The settings data object.</param>
        /// <exception cref="System.ArgumentNullException">settings</exception>
        public VideoStreamCodecSettings(VcsStreamCodecSettingsDataObject settings)
        {
            // Fails early here so the accessors below never dereference a null settings object.
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            this.settings = settings;
        }

        /// <summary>
        /// Try to get codec setting for cabac.
        /// </summary>
        /// <param name="codecProfile">The codec profile.</param>
        /// <param name="cabac">if set to <c>true</c> [cabac].</param>
        /// <returns>
        /// True if a value was found for the specified codec and cabac defines if it is enabled.
        /// </returns>
        public bool TryGetCabac(VcsVideoCodecProfileNew codecProfile, out bool cabac)
        {
            // The out value defaults to false so callers get a defined value when the method
            // returns false.
            cabac = false;
            // Only H.264 Main has a stored CABAC bit; every other profile is reported as having no
            // CABAC setting.
            if (codecProfile == VcsVideoCodecProfileNew.H264Main)
            {
                cabac = settings.CabacH264Main;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Try to set codec setting for cabac for the specified codec.
        /// </summary>
        /// <param name="codecProfile">The codec profile.</param>
        /// <param name="cabac">if set to <c>true</c> [enable cabac].</param>
        /// <returns><c>true</c> if value was set.</returns>
        public bool TrySetCabac(VcsVideoCodecProfileNew codecProfile, bool cabac)
        {
            if (codecProfile == VcsVideoCodecProfileNew.H264Main)
            {
                settings.CabacH264Main = cabac;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Try to get codec setting for deblocking.
        /// </summary>
        /// <param name="codecProfile">The codec profile.</param>
        /// <param name="deblocking">if set to <c>true</c> [deblocking].</param>
        /// <returns>
        /// True if a value was found for the specified codec and deblocking defines if it is enabled.
        /// </returns>
        public bool TryGetDeblocking(VcsVideoCodecProfileNew codecProfile, out bool deblocking)
        {
            deblocking = false;
            // Baseline and Main both read the Main bit, so they always report the same deblocking
            // value.
            if (codecProfile == VcsVideoCodecProfileNew.H264Baseline ||
                codecProfile == VcsVideoCodecProfileNew.H264Main)
            {
                deblocking = settings.DeblockingH264Main;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Try to set codec setting for deblocking for the specified codec.
        /// </summary>
        /// <param name="codecProfile">The codec profile.</param>
        /// <param name="deblocking">if set to <c>true</c> [enable deblocking].</param>
        /// <returns><c>true</c> if value was set.</returns>
        public bool TrySetDeblocking(VcsVideoCodecProfileNew codecProfile, bool deblocking)
        {
            // Only Main writes the bit: setting deblocking for Baseline returns false, yet
            // Baseline reads whatever Main last stored.
            if (codecProfile == VcsVideoCodecProfileNew.H264Main)
            {
                settings.DeblockingH264Main = deblocking;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Try to get codec setting for Gop structure.
        /// </summary>
        /// <param name="codecProfile">The codec profile.</param>
        /// <param name="gopStructure">Gop Structure</param>
        /// <returns>
        /// True if a value was found for the specified codec and gopStructure holds it.
        /// </returns>
        public bool TryGetGopStructure(VcsVideoCodecProfileNew codecProfile, out VcsAvcGopStructure gopStructure)
        {
            gopStructure = VcsAvcGopStructure.Unknown;
            if (codecProfile == VcsVideoCodecProfileNew.H264Baseline ||
                codecProfile == VcsVideoCodecProfileNew.H264Main)
            {
                // Nothing is stored for the GOP structure; H.264 profiles always report IpDefault.
                gopStructure = VcsAvcGopStructure.IpDefault;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Try to set codec setting for Gop structure for the specified codec.
        /// </summary>
        /// <param name="codecProfile">The codec profile.</param>
        /// <param name="gopStructure">Gop Structure</param>
        /// <returns><c>true</c> if value was set.</returns>
        public bool TrySetGopStructure(VcsVideoCodecProfileNew codecProfile, VcsAvcGopStructure gopStructure)
        {
            // Nothing to change. As of right now, there is only one option - VcsAvcGopStructure.IpDefault
            // which is always set. 
            return false;
        }
    }
}
