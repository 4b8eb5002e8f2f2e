/*
 * Supplies the current UTC time through an interface instead of a direct clock call.
 */
namespace Ixdalin.Vms.Server.LogBook
{
    using System;

    internal interface ICurrentDateTimeProvider
    {
        DateTime CurrentDateTimeUtc { get; }
    }
}
