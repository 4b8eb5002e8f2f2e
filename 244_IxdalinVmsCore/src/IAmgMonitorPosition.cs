using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// A monitor (pane) of an analog monitor group: the group, the monitor's row and column in
    /// the group's matrix and the pane on a quad monitor.
    /// </summary>
    public interface IAmgMonitorPosition
    {
        Guid AmgId { get; }
        int Row { get; }
        int Col { get; }
        int PanePosition { get; }
        /// <summary>The positions that follow this one in the group, in display order.</summary>
        IEnumerable<IAmgMonitorPosition> PositionList { get; }
    }
}
