using System;

namespace Ixdalin.Vms.IOPorts
{
    public enum DataDirection
    {
        Incoming,
        Outgoing,
    }

    /// <summary>
    /// Text that went through a COM port, and which way.
    /// </summary>
    public class VComEventArgs : EventArgs
    {
        public VComEventArgs(DataDirection direction, string message)
        {
            Direction = direction;
            Message = message;
        }

        public DataDirection Direction { get; }

        public string Message { get; }
    }
}
