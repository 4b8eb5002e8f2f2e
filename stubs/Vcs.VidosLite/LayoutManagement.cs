// Stand-in for Vcs.VidosLite.ConfigManager.LayoutManagement: the colour scheme the configuration manager draws with
// and its device configuration database (the description of the device types it can configure).
namespace Vcs.VidosLite.ConfigManager.LayoutManagement
{
    public enum ColorSchemeEn
    {
        Standard,
    }

    /// <summary>The device configuration database the configuration manager is created with.</summary>
    public class GARTEVODeviceConfigDatabase
    {
    }
}
