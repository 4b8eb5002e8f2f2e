using System.IO.Ports;

namespace Ixdalin.Vms.IOPorts
{
    /// <summary>
    /// A serial (or virtual) COM port: opened with baud rate, data bits, stop bits and parity, it writes text and
    /// raises DataReceived when text came in, to be read with ReadExisting.
    /// </summary>
    public class ComPort : SerialPort
    {
    }
}
