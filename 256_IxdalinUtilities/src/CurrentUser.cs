using Microsoft.Win32;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// Settings of the logged-on Windows user (e.g. the last login name or the chosen language), kept
    /// as string values in the user's registry below <see cref="IxdalinRegistry.ApplicationKeyPath"/>.
    /// </summary>
    public static class CurrentUser
    {
        /// <summary>
        /// Reads the setting <paramref name="name"/>; <paramref name="defaultValue"/> if it was never saved.
        /// </summary>
        public static string Read(string name, string defaultValue)
        {
            return IxdalinRegistry.GetValue(Registry.CurrentUser, IxdalinRegistry.ApplicationKeyPath, name, defaultValue);
        }

        /// <summary>
        /// Saves the setting <paramref name="name"/>, creating the key if needed.
        /// </summary>
        public static void Save(string name, string value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(IxdalinRegistry.ApplicationKeyPath))
            {
                key.SetValue(name, value ?? string.Empty, RegistryValueKind.String);
            }
        }
    }
}
