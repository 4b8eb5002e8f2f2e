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
        D1_2_3,

        // The SD resolutions. RecordingQualityDataObject.RcppCif gives Vga, Sd144p, Sd288p and Sd432p the
        // codes 7 to 10; Sd240p and Sd480p share the codes of CIF and CIF4, so they have values of their own.
        Vga = 7,
        Sd144p = 8,
        Sd288p = 9,
        Sd432p = 10,
        Sd240p = 11,
        Sd480p = 12,

        // The resolution names of the quality profile dialog (121); RcppCif has no code for them.
        NTSC = 13,
        PAL = 14,
        AT200_2 = 15,
        HALF_D1 = 16,
        D1 = 17,
        CIF_4 = 18,
        W_QCIF = 19,
        W_CIF = 20,
        CIF_18 = 21,
        VGA = 22,
    }
}
