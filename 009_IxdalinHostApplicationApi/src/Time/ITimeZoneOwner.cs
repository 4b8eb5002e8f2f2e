using System;

namespace Ixdalin.HostApplication.Api.Time
{
    /// <summary>
    /// An object that carries its own time zone (e.g. an exported camera whose recordings were made in another
    /// zone); the time zone service uses it instead of the local one.
    /// </summary>
    public interface ITimeZoneOwner
    {
        TimeZoneInfo TimeZone { get; }
    }
}
