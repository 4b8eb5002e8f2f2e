using System;
using System.Globalization;
using Microsoft.Win32;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// The registry location of the application and typed reading of registry values.
    /// </summary>
    public static class IxdalinRegistry
    {
        /// <summary>
        /// The key of the application below HKEY_LOCAL_MACHINE or HKEY_CURRENT_USER.
        /// </summary>
        public const string ApplicationKeyPath = @"Software\Ixdalin Sicherheitssysteme GmbH\Ixdalin Video Management System";

        /// <summary>
        /// Reads a value below <paramref name="baseKey"/>. A missing key, a missing value or a value that
        /// cannot be converted to <typeparamref name="T"/> gives <paramref name="defaultValue"/>.
        /// </summary>
        public static T GetValue<T>(RegistryKey baseKey, string subKeyPath, string valueName, T defaultValue)
        {
            using (var key = baseKey.OpenSubKey(subKeyPath, false))
            {
                var value = key?.GetValue(valueName);
                if (value == null)
                {
                    return defaultValue;
                }

                if (value is T)
                {
                    return (T)value;
                }

                try
                {
                    return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
                }
                catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
                {
                    return defaultValue;
                }
            }
        }
    }
}
