namespace Ixdalin.Vms.Frontend.OpClient.Wcf
{
    /// <summary>
    /// The system settings (computer name, network, time) of a central server, read and set over its system settings
    /// service.
    /// </summary>
    public interface ISystemSettingsClient
    {
        string GetComputerName();
    }
}
