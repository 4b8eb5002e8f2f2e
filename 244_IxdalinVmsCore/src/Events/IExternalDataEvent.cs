using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// A device (a camera) that raises an event carrying data sent from outside: the sending
    /// application, the time and the values by attribute id.
    /// </summary>
    public interface IExternalDataEvent
    {
        void SendExternalDataEvent(string applicationId, DateTime dateTimeUtc, Dictionary<string, object> externalData);
    }
}
