// Stand-in for the Allegiant macro COM type library's interop (namespace AllegiantMacro): the serial-protocol
// settings of a port, as numbers a caller passes on. Stop and parity count from 0 like System.IO.Ports' StopBits and
// Parity; handshake 0 is left for "no handshake".
namespace AllegiantMacro
{
    public enum SerialProtocolHandshake
    {
        Hardware = 1,
        XOnXOff = 2,
    }

    public enum SerialProtocolStop
    {
        None,
        One,
        Two,
    }

    public enum SerialProtocolParity
    {
        None,
        ODD,
        EVEN,
    }
}
