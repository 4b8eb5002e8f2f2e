namespace Ixdalin.Vms.Frontend.Shared.Maps.Interfaces
{
    /// <summary>
    /// A kind of detector shown on a location map, kept by the map's detector type repository.
    /// </summary>
    public class DetectorType
    {
    }
}
