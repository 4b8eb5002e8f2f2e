namespace ObjectRepository.Packages.RecordingSettings
{
    /// <summary>
    /// Sizes a resolution for content from a VCS camera.
    /// </summary>
    public enum VcsCIFResolution
    {
        /// <summary>
        /// QCIF resolution
        /// </summary>
        QCIF,
        
        /// <summary>
        /// CIF resolution
        /// </summary>
        CIF,

        /// <summary>
        /// CIF2 resolution
        /// </summary>
        CIF2,

        /// <summary>
        /// CIF4 resolution
        /// </summary>
        CIF4,

        /// <summary>
        /// D1 1/2 resolution
        /// </summary>
        D1_1_2,

        /// <summary>
        /// D1 2/3 resolution
        /// </summary>
        D1_2_3
    }
}
