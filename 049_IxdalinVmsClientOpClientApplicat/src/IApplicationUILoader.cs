namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    using Ixdalin.HostApplication.GuiHost;
    /// <summary>Loads the application's user interface (forms, toolbars, layout) once the user is logged on.</summary>
    public interface IApplicationUILoader
    {
        IGuiApplication GuiApplication { get; }

        void Load();
    }
}
