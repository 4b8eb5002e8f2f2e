namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.SystemSettings
{
  using ObjectRepository.Packages.SystemSettings;

  using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Base;
  using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Network;

  /// <summary>
  /// Read-only view over one port range record; Min and Max are read from the record on every
  /// access.
  /// </summary>
  internal class PortRange : ConfigApiItem, IPortRange
  {
    internal PortRange(PortRangeDataObject portRangeDataObject) : base(portRangeDataObject)
    {
    }

    /// <summary>
    /// Gets the minimal value for the port range.
    /// </summary>
    public int Min => this.DataObject<PortRangeDataObject>().Min;

    /// <summary>
    /// Gets the maximum value for the port range.
    /// </summary>
    public int Max => this.DataObject<PortRangeDataObject>().Max;

    internal static class Retriever
    {
      /// <summary>
      /// Must be assigned before Retrieve is used.
      /// </summary>
      internal static BaseManagement.Registry Registry { get; set; }

      /// <exception cref="System.ArgumentNullException">Thrown if portRangeDataObject is <see langword="null" />.</exception>
      internal static IPortRange Retrieve(PortRangeDataObject portRangeDataObject)
      {
        if (portRangeDataObject == null)
        {
          throw new System.ArgumentNullException(nameof(portRangeDataObject));
        }

        // Reuses the wrapper already registered for this record; a new one is built only on the
        // first request.
        return Registry.ContextRegistry.RegisterIfNotExistent<PortRange>(portRangeDataObject, _ => new PortRange(portRangeDataObject));
      }
    }
  }
}
