namespace Ixdalin.Vms.Config {
    /// <summary>
    /// The serial port the emulation listens on. The editor stores the port as its list index,
    /// so COM_1 is 0.
    /// </summary>
    public enum Port {
        COM_1, COM_2, COM_3, COM_4, COM_5, COM_6, COM_7, COM_8, COM_9, COM_10
    }
}
