/*
 * Contract for turning a sequence of items into a logbook data table, using a map from event Guid
 * to stored row id.
 */
namespace Ixdalin.Vms.Server.LogBook.DataLayer.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using Ixdalin.Vms.Core;

    internal interface IContainerConverter<T>
    {
        DataTable Convert(IDictionary<Guid, long> guid2id, IEnumerable<T> container);
    }
}
