/*
 * Carries a proposed quality change for one camera stream; Allowed starts true and is the only
 * property that can be set after construction.
 */
using System;

using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;

using ObjectRepository.Packages.RecordingSettings;

namespace Ixdalin.Vms.Config
{
    internal class GridCheckQualityArgs : EventArgs
    {
        public GridCheckQualityArgs(CameraData camera, QualityData newQuality, int stream)
        {
            this.NewQuality = newQuality;
            this.Camera = camera;
            this.Allowed = true;
            // A stream of 1 maps to Stream1 and 2 to Stream2; any other number, such as 0 or 3,
            // becomes IntPanic.
            switch (stream)
            {
                case 1: this.Stream = RecordingStreamEnum.Stream1; break;
                case 2: this.Stream = RecordingStreamEnum.Stream2; break;
                default: this.Stream = RecordingStreamEnum.IntPanic; break;
            }
        }

        public CameraData Camera { get; private set; }
        public QualityData NewQuality { get; private set; }
        public bool Allowed { get; set; }
        public RecordingStreamEnum Stream { get; private set; }
    }
}
