using System;
using System.Configuration;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// Reads single values from the appSettings of the application's configuration file.
    /// A missing key, and for numbers and flags also an empty or unparsable value, gives the default.
    /// </summary>
    public static class ConfigReader
    {
        public static int GetInt(string key, int defaultValue)
        {
            string s = ConfigurationManager.AppSettings[key];
            if (!string.IsNullOrEmpty(s))
            {
                try
                {
                    return int.Parse(s);
                }
                catch (FormatException)
                {
                }
                catch (OverflowException)
                {
                }
            }

            return defaultValue;
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            string s = ConfigurationManager.AppSettings[key];
            if (!string.IsNullOrEmpty(s))
            {
                // bool.Parse accepts only "true" or "false", ignoring case and surrounding spaces.
                bool value;
                if (bool.TryParse(s, out value))
                {
                    return value;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// An empty value counts as set and is returned; only a missing key gives the default.
        /// </summary>
        public static string GetString(string key, string defaultValue)
        {
            return ConfigurationManager.AppSettings[key] ?? defaultValue;
        }

        /// <summary>
        /// The value of the key, or null when the key is missing.
        /// </summary>
        public static string GetString(string key)
        {
            return GetString(key, null);
        }
    }
}
