using System;
using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup.DecoderService
{
    /// <summary>
    /// Holds the state of the current dewarper which will be applied to the decoder.
    /// </summary>
    public class DecoderDewarperState
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DecoderDewarperState"/> class.
        /// Holds the state of the current dewarper which will be applied to the decoder.
        /// </summary>
        /// <param name="dewarperState">The state of the current dewarper.</param>
        public DecoderDewarperState(IDewarperState dewarperState)
        {
            // Any other view mode, or a null state, leaves dewarping disabled and Pan, Tilt and
            // Scale at 0.
            if (dewarperState != null && (dewarperState.ViewMode == PanoramicCameraViewMode.VideoSearch || dewarperState.ViewMode == PanoramicCameraViewMode.Roi))
            {
                IsDewarpingEnabled = true;
                // The second argument tells the helper whether the view mode is Roi.
                var scale = DewarpingHelper.VerticalFieldOfViewToVsdkScale(dewarperState.AngleOfView, dewarperState.ViewMode == PanoramicCameraViewMode.Roi);
                Pan = DewarpingHelper.ConvertPan(dewarperState.PanAngle);
                Tilt = DewarpingHelper.ConvertTiltToVsdk(dewarperState.TiltAngle);
                Scale = scale;
            }
        }

        /// <summary>
        /// Gets a value indicating whether dewarping is enabled. 
        /// In this state the decoder will also transcode the input stream to H264.
        /// </summary>
        /// <value>
        ///   <c>true</c> if dewarping is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsDewarpingEnabled { get; }

        /// <summary>
        /// Gets the pan angle.
        /// </summary>
        public float Pan { get; }

        /// <summary>Gets the tilt angle</summary>
        public float Tilt { get; }

        /// <summary>
        /// Gets the (vertical) scale - Corresponding to the lens angle.
        /// </summary>
        public float Scale { get; }

        /// <summary>
        /// Only Pan, Tilt and Scale are compared; IsDewarpingEnabled is not. Two floats count as
        /// equal only when their difference is below float.Epsilon, the smallest positive float.
        /// </summary>
        public override bool Equals(object obj)
        {
            DecoderDewarperState decoderDewarperState = obj as DecoderDewarperState;
            return decoderDewarperState != null && ( AreFloatsEqual(Pan, decoderDewarperState.Pan) && AreFloatsEqual(Tilt, decoderDewarperState.Tilt) && AreFloatsEqual(Scale, decoderDewarperState.Scale));
        }

        public override int GetHashCode()
        {
            // This combines all four properties with a seed and a multiplier. The arithmetic runs
            // in the default unchecked context, so overflow wraps rather than throwing.
            int hashCode = 334467869;
            hashCode = hashCode * -1521134295 + IsDewarpingEnabled.GetHashCode();
            hashCode = hashCode * -1521134295 + Pan.GetHashCode();
            hashCode = hashCode * -1521134295 + Tilt.GetHashCode();
            hashCode = hashCode * -1521134295 + Scale.GetHashCode();
            return hashCode;
        }

        private static bool AreFloatsEqual(float value1, float value2)
        {
            return Math.Abs(value1 - value2) < float.Epsilon;
        }
    }
}
