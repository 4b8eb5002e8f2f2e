namespace ObjectRepository.Packages.Video
{
    /// <summary>
    /// Contains a codec resolution with all the meta data
    /// </summary>
    public class CodecResolution
    {
        /// <summary>
        /// Code used to create the Resolution from.
        /// </summary>
        public uint Coder { get; set; }
        /// <summary>
        /// The Codec Type (e.g. H264).
        /// </summary>
        public int Codec { get; set; }
        /// <summary>
        /// If the resolution is available.
        /// </summary>
        public bool Available { get; set; }
        /// <summary>
        /// The encoding height
        /// </summary>
        public int Height { get; set; }
        /// <summary>
        /// The encoding width 
        /// </summary>
        public int Width { get; set; }
        /// <summary>
        /// The actual height.
        /// </summary>
        public int ActualHeight { get; set; }
        /// <summary>
        /// The actual width.
        /// </summary>
        public int ActualWidth { get; set; }
        /// <summary>
        /// The skip resolution.
        /// </summary>
        public int Skip { get; set; }
        /// <summary>
        /// Is this a single resolution.
        /// </summary>
        public bool IsSingleDefinition { get; set; }
        /// <summary>
        /// Is this a raw format.
        /// </summary>
        public bool IsCopy { get; set; }
        /// <summary>
        /// Is this a region of interest.
        /// </summary>
        public bool IsRoi { get; set; }
        /// <summary>
        /// Is this a croped image
        /// </summary>
        public bool IsCropped { get; set; }
        /// <summary>
        /// Metadata flag
        /// </summary>
        public bool Flag { get; set; }
        /// <summary>
        /// Flag indicating the current operation mode of the stream.
        /// </summary>
        public VideoOperationModeOptions VideoOperationMode { get; set; }
        /// <summary>
        /// Flags containing all supported operation modes.
        /// </summary>
        public VideoOperationModeOptions SupportedVideoOperationModeOptions { get; set; }
    }
}
