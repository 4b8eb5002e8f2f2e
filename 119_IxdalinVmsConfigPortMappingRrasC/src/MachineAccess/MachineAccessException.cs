using System;

namespace Ixdalin.Vms.Config.PortMapping.RrasConfiguration.MachineAccess
{
    /// <summary>A machine could not be reached or accessed; the cause is the inner exception.</summary>
    public class MachineAccessException : Exception
    {
        public MachineAccessException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
