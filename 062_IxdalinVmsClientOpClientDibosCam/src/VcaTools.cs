/*
 * Keeps the motion-detection and IVA-rule overlay switches for a video view and mirrors them into
 * an image decoder's ShowMdInfo mask. When the decoder is available and non-null, getters read the
 * mask and setters write it. Otherwise only the volatile cached flags are read or updated, and
 * they reach the decoder on a later set.
 */
using Ixdalin.Vms.Client.OpClient.VideoComp;
using Ixdalin.Vms.Client.OpClient.VideoComp.Interface;

namespace Ixdalin.Vms.Client.OpClient.Dibos.CameoContent
{
    public class VcaTools
    {
        private volatile bool enableVca = false;
        private volatile bool enableDisplayIvaRules = false;

        public bool EnableVca
        {
            get { return enableVca; }
            set { enableVca = value; }
        }

        public bool EnableDisplayIvaRules
        {
            get { return enableDisplayIvaRules; }
            set { enableDisplayIvaRules = value; }
        }

        public bool GetVcaOverlayEnabled(bool isAvailable, IImageDecoder ctrl)
        {
            if (isAvailable && ctrl != null)
            {
                // Either of the two motion bits being set counts as enabled, so a mask holding
                // only MD_MOTION_DETECTED reports true.
                return (ctrl.ShowMdInfo & (enumVcaPluginDisplayMode.MD_DISPLAYED | enumVcaPluginDisplayMode.MD_MOTION_DETECTED)) != 0;
            }
            else
            {
                return enableVca;
            }
        }

        public void SetVcaOverlayEnabled(bool value, bool isAvailable, IImageDecoder ctrl)
        {
            enableVca = value;
            UpdateInActiveX(isAvailable, ctrl);
        }

        public bool GetDisplayIvaRulesOverlayEnabled(bool isAvailable, IImageDecoder ctrl)
        {
            if (isAvailable && ctrl != null)
            {
                return (ctrl.ShowMdInfo & (enumVcaPluginDisplayMode.DISPLAY_DID | enumVcaPluginDisplayMode.DISPLAY_IVA_RULES)) != 0;
            }
            else
            {
                return enableDisplayIvaRules;
            }
        }

        public void SetDisplayIvaRulesOverlayEnabled(bool value, bool isAvailable, IImageDecoder ctrl)
        {
            enableDisplayIvaRules = value;
            UpdateInActiveX(isAvailable, ctrl);
        }

        /// <summary>
        /// The mask is rebuilt from DISPLAY_NONE and both cached flags, replacing whatever
        /// ShowMdInfo held. With enableVca true and enableDisplayIvaRules false it becomes
        /// MD_DISPLAYED | MD_MOTION_DETECTED, so changing one flag also re-applies the other.
        /// </summary>
        private void UpdateInActiveX(bool isAvailable, IImageDecoder ctrl)
        {
            if (isAvailable && ctrl != null)
            {
                var displayMode = enumVcaPluginDisplayMode.DISPLAY_NONE;
                if (enableVca)
                    displayMode = displayMode | enumVcaPluginDisplayMode.MD_DISPLAYED | enumVcaPluginDisplayMode.MD_MOTION_DETECTED;
                if (enableDisplayIvaRules)
                    displayMode = displayMode | enumVcaPluginDisplayMode.DISPLAY_DID | enumVcaPluginDisplayMode.DISPLAY_IVA_RULES;

                ctrl.ShowMdInfo = displayMode;
            }
        }
    }
}
