namespace Ixdalin.HostApplication.Gui
{
    /// <summary>
    /// Typed views of the user preferences for values of the GUI. Its public static methods name
    /// the value types stored preferences may hold (UserPreferencesExtensionsHelper); no GUI value
    /// type is read through it yet.
    /// </summary>
    public static class GuiUserPreferencesExtensions
    {
    }
}
