namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.SystemSettings
{
  using ObjectRepository.Packages.SystemSettings;

  using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Base;
  using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.SystemSettings;

  /// <summary>
  /// Like the port mapping wrappers, this reads its values from the record, so later
  /// changes to the record are seen.
  /// </summary>
  internal class SystemSettings : ConfigApiItem, ISystemSettings
  {
    internal SystemSettings(SystemSettingsDataObject systemSettingsDataObject) : base(systemSettingsDataObject)
    {
      // Kept here and read live; a reused wrapper sees the current values of the record.
      this.systemSettingsDataObject = systemSettingsDataObject;
    }

    private readonly SystemSettingsDataObject systemSettingsDataObject;

    /// <summary> Gets the DefaultPassword of the System. </summary>
    public string DefaultPassword => this.systemSettingsDataObject.DefaultPassword;

    /// <summary> Gets whether the DefaultPassword should be enforced . </summary>
    public bool EnforceDefaultPassword => this.systemSettingsDataObject.EnforceDefaultPassword;

    internal static class Retriever
    {
      /// <summary>
      /// Must be assigned before Retrieve is used.
      /// </summary>
      internal static BaseManagement.Registry Registry { get; set; }

      /// <exception cref="System.ArgumentNullException">Thrown if systemSettingsDataObject is <see langword="null" />.</exception>
      internal static ISystemSettings Retrieve(SystemSettingsDataObject systemSettingsDataObject)
      {
        if (systemSettingsDataObject == null)
        {
          throw new System.ArgumentNullException(nameof(systemSettingsDataObject));
        }

        // The first wrapper built for a record is returned on every later call, and it reads the
        // record's current values.
        return Registry.ContextRegistry.RegisterIfNotExistent<SystemSettings>(systemSettingsDataObject, _ => new SystemSettings(systemSettingsDataObject));
      }
    }
  }
}
