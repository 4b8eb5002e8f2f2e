namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.SystemSettings
{
  using ObjectRepository.Packages.SystemSettings;

  using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Base;
  using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.SystemSettings;

  /// <summary>
  /// Unlike the port mapping wrappers, this copies its values once at construction, so later
  /// changes to the record are not seen.
  /// </summary>
  internal class SystemSettings : ConfigApiItem, ISystemSettings
  {
    internal SystemSettings(SystemSettingsDataObject systemSettingsDataObject) : base(systemSettingsDataObject)
    {
      // Copied here, not read live; a reused wrapper keeps the values from when it was first
      // built.
      this.DefaultPassword = systemSettingsDataObject.DefaultPassword;
      this.EnforceDefaultPassword = systemSettingsDataObject.EnforceDefaultPassword;
    }

    /// <summary> Gets the DefaultPassword of the System. </summary>
    public string DefaultPassword { get; }

    /// <summary> Gets whether the DefaultPassword should be enforced . </summary>
    public bool EnforceDefaultPassword { get; }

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

        // The first wrapper built for a record is returned on every later call, together with its
        // copied values.
        return Registry.ContextRegistry.RegisterIfNotExistent<SystemSettings>(systemSettingsDataObject, _ => new SystemSettings(systemSettingsDataObject));
      }
    }
  }
}
