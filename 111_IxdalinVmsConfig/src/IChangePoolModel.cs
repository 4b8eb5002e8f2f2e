using System.Collections.Generic;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// What the change pool dialog shows: its title and description, the device's current pool and the pools it
    /// may move to.
    /// </summary>
    internal interface IChangePoolModel
    {
        string Text { get; }

        string Description { get; }

        string CurrentPoolDisplayName { get; }

        IEnumerable<Pool> AvailablePools { get; }
    }
}
