namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// Typed views of the user preferences for values of the toolkit's controls. Its public static
    /// methods name the value types stored preferences may hold (UserPreferencesExtensionsHelper);
    /// no control value type is read through it yet.
    /// </summary>
    public static class HelperUserPreferencesExtensions
    {
    }
}
