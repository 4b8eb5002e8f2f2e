using System.Collections.Generic;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Service.Shared.Infrastructure.Services
{
    /// <summary>
    /// The server's logbook: takes the entries of events and alarms to be written to the logbook database.
    /// </summary>
    public interface ILogBook
    {
        void Write(LogContainer container);
    }

    /// <summary>
    /// Lists the additional data attributes the logbook knows, as id and name.
    /// </summary>
    public interface ILogbookAdditionalDataAttributes
    {
        IEnumerable<KeyValuePair<int, string>> GetAdditionalDataAttributes();
    }

    /// <summary>
    /// What a worker loop does after a wait: go on running, suspend, stop, or run after a timed wake-up.
    /// </summary>
    public enum SuspensionType
    {
        RUN,
        SUSPEND,
        STOP,
        WAKEUP,
    }
}
