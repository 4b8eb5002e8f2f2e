using System.Collections.Generic;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A sub program (an external program started from the operator client) or a monitor wall.
    /// </summary>
    public interface ISubProgramOrMonitorWall
    {
        /// <summary>Gets the launch data of the program (file name, arguments, id, display name) by key.</summary>
        Dictionary<string, string> InterpretResourceData { get; }

        /// <summary>Gets a value indicating whether this is a monitor wall rather than a sub program.</summary>
        bool IsMonitorWall { get; }
    }
}
