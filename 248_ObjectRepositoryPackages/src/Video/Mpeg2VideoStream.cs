/*
 * Describes an MPEG2 stream through the IVideoStream contract, with codec type and profile fixed
 * to their Mpeg2 values. No constructor or initializer assigns the get-only resolution properties,
 * so every instance reports 0 for Coder, the sizes and Skip, false for the flags, and the enum
 * defaults for both operation mode members. The three TryGet methods always report the CABAC,
 * deblocking and GOP settings as absent, so callers branching on their result take the
 * not-available path.
 */
namespace ObjectRepository.Packages.Video
{
    using Vms;

    /// <summary>
    /// The video stream definition for MPEG2 streams
    /// </summary>
    public class Mpeg2VideoStream : IVideoStream
    {
        /// <summary>
        /// Gets the encoding codec for this stream.
        /// </summary>
        public VideoCodecType CodecType => VideoCodecType.Mpeg2;

        /// <summary>
        /// Gets the profile for this stream.
        /// </summary>
        public VcsVideoCodecProfileNew Profile => VcsVideoCodecProfileNew.Mpeg2;

        /// <summary>
        /// Gets the resolution code used by Encoder.
        /// </summary>
        public uint Coder { get; }

        /// <summary>
        /// Gets the resolution height.
        /// </summary>
        public int Height { get; }

        /// <summary>
        /// Gets the resolution width.
        /// </summary>
        public int Width { get; }

        /// <summary>
        /// Gets the actual resolution height.
        /// </summary>
        public int ActualHeight { get; }

        /// <summary>
        /// Gets the actual resolution width.
        /// </summary>
        public int ActualWidth { get; }

        /// <summary>
        /// Gets the resolution skip define.
        /// </summary>
        public int Skip { get; }

        /// <summary>
        /// Gets a flag indicating if the resolution is single definition.
        /// </summary>
        public bool IsSingleDefinition { get; }

        /// <summary>
        /// Gets a flag indicating if it is a copy definition.
        /// </summary>
        public bool IsCopy { get; }

        /// <summary>
        /// Gets a flag indicating if it is a ROI definition.
        /// </summary>
        public bool IsRoi { get; }

        /// <summary>
        /// Gets a flag indicating if it is a cropped definition.
        /// </summary>
        public bool IsCropped { get; }

        /// <summary>
        /// Gets the metadata flag of the resolution.
        /// </summary>
        public bool Flag { get; }

        /// <summary>
        /// Gets the current operation mode of the stream.
        /// </summary>
        public VideoOperationModeOptions VideoOperationMode { get; }

        /// <summary>
        /// The list of supported operation modes
        /// </summary>
        public VideoOperationModeOptions SupportedVideoOperationModeOptions { get; }

        /// <summary>
        /// Gets the HDResolution for this stream configuration 
        /// </summary>
        /// <returns></returns>
        public HdResolution Resolution()
        {
            // Returns a new default-constructed HdResolution on every call. Nothing from this
            // stream feeds into it, and two calls never return the same object.
            return new HdResolution();
        }

        /// <summary>
        /// Try to get the CABAC flag for the current instance. Since this field not defined this operation always fails.
        /// </summary>
        /// <param name="cabac">Not defined</param>
        /// <returns>Always <c>false</c></returns>
        public bool TryGetCabac(out bool cabac)
        {
            // An out parameter must be assigned before returning, and false here carries no
            // meaning. Callers should read it only when the method returns true, which it never
            // does.
            cabac = false;
            return false;
        }

        /// <summary>
        /// Try to get the deblocking flag for the current instance. Since this field not defined this operation always fails.
        /// </summary>
        /// <param name="deblocking">Not defined</param>
        /// <returns>Always <c>false</c></returns>
        public bool TryGetDeblocking(out bool deblocking)
        {
            // Same pattern as TryGetCabac: the out value only meets the out contract, and the
            // false result is what callers must act on.
            deblocking = false;
            return false;
        }

        /// <summary>
        /// Try to get the GOP structure for the current instance. Since this field not defined this operation always fails.
        /// </summary>
        /// <param name="gop">The GOP structure</param>
        /// <returns>Always <c>false</c></returns>
        public bool TryGetGopStructure(out VcsAvcGopStructure gop)
        {
            // None is given as the out value so the GOP result holds a defined enum member,
            // matching the false return that marks the setting as absent.
            gop = VcsAvcGopStructure.None;
            return false;
        }
    }

}
