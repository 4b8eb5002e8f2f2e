namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// A collection of string constants that represent supported dome device protocols.
    /// </summary>
    public class DomeProtocol
    {
        /// <summary>
        /// This is the Ixdalin cameras AutoDome 
        /// </summary>
        public const string IxdalinAutodome = "Ixdalin-AutoDome";

        /// <summary>
        /// This is the Ixdalin cameras LTC 237x 
        /// </summary>
        public const string IxdalinLTC = "Ixdalin-LTC237x";

        /// <summary>
        /// JVC TK-C676 Camera
        /// </summary>
        public const string JVC_TK = "JVC TK-C676";

        /// <summary>
        /// Panasonic WV-CS850
        /// </summary>
        public const string Panasonic_WV = "Panasonic WV-CS850";

        /// <summary>
        /// This is the Pelco - Spectra D-Protocol devices
        /// </summary>
        public const string PelcoSpectraD = "Pelco Spectra D-Protocol";

        /// <summary>
        /// This is the Pelco - Spectra P-Protocol devices
        /// </summary>
        public const string PelcoSpectraP = "Pelco Spectra P-Protocol";

        /// <summary>
        /// This is the American Dynamics (Sensormatic) Speed Dome Ultra VII (Axon) devices
        /// </summary>
        public const string Sensormatic = "Sensormatic SpeedDome Ultra";

        /// <summary>
        /// This is the American Dynamics (Sensormatic) Speed Dome Ultra VII (Axon) devices
        /// </summary>
        public const string AmericanDyn = "American Dynamics SpeedDome Ultra";

        /// <summary>
        /// Sony	Sony-EVI-D100, G-21, G7, G-5AC Series (V-81 Mono cam)
        /// </summary>
        public const string SonyEVI = "Sony-EVI-D100";
    }
    
}
