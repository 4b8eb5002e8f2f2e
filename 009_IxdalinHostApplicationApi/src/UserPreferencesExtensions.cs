namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    /// Typed views of <see cref="UserPreferences"/> beyond the ones the class itself offers. The
    /// value types of the methods here are the ones stored preferences may hold
    /// (see UserPreferencesExtensionsHelper).
    /// </summary>
    public static class UserPreferencesExtensions
    {
        public static TypedUserPreferences<double> OfTypeDouble(this UserPreferences userPreferences)
        {
            return userPreferences.OfType<double>();
        }
    }
}
