namespace ObjectRepository.Packages.Allegiant
{
    /// <summary>
    /// Parity mode
    /// </summary>
    public enum Parity
    {
        /// <summary>
        /// None
        /// </summary>
        None,
        /// <summary>
        /// Odd
        /// </summary>
        Odd,
        /// <summary>
        /// Even
        /// </summary>
        Even
    }

    /// <summary>
    /// Interface to serial port emulation driver types
    /// </summary>
    public enum AllegiantModel
    {
        /// <summary>
        /// Allegiant emulation
        /// </summary>
        LTC8100,
        /// <summary>
        /// Allegiant emulation
        /// </summary>
        LTC8200,
        /// <summary>
        /// Allegiant emulation
        /// </summary>
        LTC8300,
        /// <summary>
        /// Allegiant emulation
        /// </summary>
        LTC8500,
        /// <summary>
        /// Allegiant emulation
        /// </summary>
        LTC8600,
        /// <summary>
        /// Allegiant emulation
        /// </summary>
        LTC8800,
        /// <summary>
        /// Allegiant emulation
        /// </summary>
        LTC8900
    }

    /// <summary>
    /// Port Handshake modes
    /// </summary>
    public enum Handshake
    {
        /// <summary>
        /// Invalid
        /// </summary>
        Invalid,
        /// <summary>
        /// None
        /// </summary>
        None,
        /// <summary>
        /// Software
        /// </summary>
        XonXoff,
        /// <summary>
        /// Hardware
        /// </summary>
        Hardware,
        /// <summary>
        /// Hardware and software (RTS/CTS with XON/XOFF), offered by the emulation editor (104)
        /// </summary>
        HardwareXonXoff
    }

    /// <summary>
    /// Usage of a matrix output (for switching)
    /// </summary>
    public enum Usage
    {
        /// <summary>
        /// Matrix output hasn't been configured
        /// </summary>
        Invalid,
        /// <summary>
        /// Output is a trunk - only to be used in GARTEVO context
        /// </summary>
        Trunk,
        /// <summary>
        /// Output is a "real" output to be displayed on a physical monitor
        /// </summary>
        Monitor,
        /// <summary>
        /// Output drives a monitor but is unused - to be avoided
        /// </summary>
        Unused,
        /// <summary>
        /// The usage 98 gives each monitor it imports from the switch
        /// </summary>
        AutoMotion
    }
}
