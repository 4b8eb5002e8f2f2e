namespace Ixdalin.Vms.Config.Scan.VidosScan {
    /// <summary>
    /// Indicates the VIDOS Scan mode (initial scan or rescanning existing NVR).
    /// </summary>
    public enum VidosScanMode {
        /// <summary>
        /// None
        /// </summary>
        None, 
        /// <summary>
        /// InitialScan
        /// </summary>
        InitialScan, 
        /// <summary>
        /// Rescan
        /// </summary>
        Rescan,
        /// <summary>
        /// An investigation over HTTP (045's VIDOS NVR adapter)
        /// </summary>
        Http
    }
}
