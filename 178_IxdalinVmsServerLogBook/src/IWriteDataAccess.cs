/*
 * Writes batches of logbook containers, reporting the outcome as a bool, and lists additional data
 * attributes as int-string pairs.
 */
namespace Ixdalin.Vms.Server.LogBook
{
    using System.Collections.Generic;

    using Ixdalin.Vms.Core;

    internal interface IWriteDataAccess : IDataAccess
    {
        bool InsertContainer(IEnumerable<LogContainer> containers);

        IEnumerable<KeyValuePair<int, string>> GetAdditionalDataAttributes();
    }
}
