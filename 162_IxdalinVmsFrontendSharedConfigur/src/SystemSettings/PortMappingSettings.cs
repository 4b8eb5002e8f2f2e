namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.SystemSettings
{
  using ObjectRepository.Packages.SystemSettings;
  using System.Collections.Generic;

  using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Base;
  using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Network;
  using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.SystemSettings;

  /// <summary>
  /// Read-only view over one port mapping settings record; every getter reads the record on each
  /// call, so values follow whatever the record currently holds.
  /// </summary>
  internal class PortMappingSettings : ConfigApiItem, IPortMappingSettings
  {
    internal PortMappingSettings(PortMappingSettingsDataObject portMappingSettingsDataObject) : base(portMappingSettingsDataObject)
    {
    }

    /// <summary>
    /// Gets a value that indicates if the port mapping feature is enabled.
    /// </summary>
    public bool PortMappingEnabled => this.DataObject<PortMappingSettingsDataObject>().PortMappingEnabled;

    /// <summary>
    /// Gets the external address or dns name of the server.
    /// </summary>
    public string ServerExternalAddressOrDnsName => this.DataObject<PortMappingSettingsDataObject>().ServerExternalAddressOrDnsName;

    /// <summary>
    /// Gets the server's local address.
    /// </summary>
    public string ServerLocalAddress => this.DataObject<PortMappingSettingsDataObject>().ServerLocalAddress;

    /// <summary>
    /// Gets the port ranges used by devices.
    /// </summary>
    public IEnumerable<IPortRange> PortRanges
    {
      get
      {
        // Lazy iterator: ranges are wrapped only as the caller enumerates, and each enumeration
        // reads the record's list afresh.
        foreach (PortRangeDataObject portRange in this.DataObject<PortMappingSettingsDataObject>().PortRanges)
        {
          // Goes through the range retriever so the same range record yields the same wrapper
          // instance each time.
          yield return PortRange.Retriever.Retrieve(portRange);
        }
      }
    }

    internal static class Retriever
    {
      /// <summary>
      /// Must be set before Retrieve is called, or Retrieve fails on the null registry.
      /// </summary>
      internal static BaseManagement.Registry Registry { get; set; }

      /// <exception cref="System.ArgumentNullException">Thrown if portMappingSettingsDataObject is <see langword="null" />.</exception>
      internal static IPortMappingSettings Retrieve(PortMappingSettingsDataObject portMappingSettingsDataObject)
      {
        if (portMappingSettingsDataObject == null)
        {
          throw new System.ArgumentNullException(nameof(portMappingSettingsDataObject));
        }

        // One wrapper per record: the factory runs only when no wrapper is registered yet, so
        // repeated calls return the same instance.
        return Registry.ContextRegistry.RegisterIfNotExistent<PortMappingSettings>(
          portMappingSettingsDataObject,
          _ =>
          new PortMappingSettings(portMappingSettingsDataObject));
      }
    }
  }
}
