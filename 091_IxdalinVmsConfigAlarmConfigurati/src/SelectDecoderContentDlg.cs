/*
 * A decoder variant of the content dialog that shows cameras only, hides the camera and alarm
 * option groups and offers the clear-cell button. SelectedContent converts to and from
 * DecoderContent, where a preset number of 0 means no preset.
 */
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
    internal class SelectDecoderContentDlg : SelectContentDlg
    {
        private int restoredPresetNumber;

        public SelectDecoderContentDlg() : base(new CameraVisibilityProvider())
        {
        }

        internal DecoderContent SelectedContent
        {
            get
            {
                return new DecoderContent
                {
                    Camera = SelectedCamera,
                    PanoramicPreset = SelectedPanoramicPreset?.PosNr ?? 0
                };
            }

            // The order matters: selecting the camera and refreshing rebuilds the preset list, and
            // only then can the stored preset be picked from it.
            set
            {
                SelectedCamera = value.Camera;
                restoredPresetNumber = value.PanoramicPreset;
                UpdateButtonStates();
                SelectStoredPreset();
            }
        }

        protected override bool SupportsCameraOptions => false;

        protected override bool SupportsAlarmCameraOptions => false;

        protected override bool ProvidesNoCameraButton => true;

        protected override void UpdateGroupsStates(object linkedObject)
        {
            // Do nothing
        }

        protected override bool TryGetStoredPreset(out int presetNumber)
        {
            presetNumber = restoredPresetNumber;
            return true;
        }
    }
}
