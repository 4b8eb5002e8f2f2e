namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces
{
    /// <summary>The wizard's model as the pages are handed it when they are updated.</summary>
    public interface IMainModel
    {
        System.Collections.Generic.List<DeviceModel> Devices { get; }

        System.Collections.Generic.KeyValuePair<DeviceData.IDevice, bool> VrmDevice { get; }

        System.Collections.Generic.Dictionary<Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.INetworkDevice, DeviceModel> ConfigurationDevices { get; }

        SystemSettingsModel SystemSettings { get; }
    }

    /// <summary>A page that updates itself from the wizard's model (before it is shown).</summary>
    public interface IUpdateModel
    {
        void Update(IMainModel mainModel);
    }

    /// <summary>A page that writes what it holds into the wizard's model.</summary>
    public interface ISynchronizeModel
    {
        void Synchronize(MainModel mainModel);
    }

    /// <summary>A page that reloads what it shows from the configuration.</summary>
    public interface IConfigurationAware
    {
        void ReloadConfiguration();
    }

    /// <summary>A page that tells whether its input is valid, and when that is found out.</summary>
    public interface IValidator
    {
        bool IsValid { get; }

        event System.EventHandler<Ixdalin.Cctv.VideoApi.Utility.Runner.DoneEventArgs> Validated;
    }
}
