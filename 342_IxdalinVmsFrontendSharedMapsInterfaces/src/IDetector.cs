namespace Ixdalin.Vms.Frontend.Shared.Maps.Interfaces
{
    /// <summary>
    /// A detector (a device such as a camera or an input) placed on a location map.
    /// </summary>
    public interface IDetector
    {
    }
}
