/*
 * Reads typed values from the application's appSettings and falls back to a caller-supplied
 * default when a key is missing or unusable. Parse failures in the integer and boolean readers are
 * swallowed unless ExceptionHandler.IsCritical reports them, in which case they are rethrown.
 */
namespace Ixdalin.Utilities
{
    using System;
    using System.Configuration;

    using Ixdalin.Utilities;

    public static class ConfigReader
    {
        public static int GetInt(string key, int defaultValue)
        {
            string s = ConfigurationManager.AppSettings[key];
            // An empty value counts as absent, so "" yields the default instead of a parse error.
            if (!string.IsNullOrEmpty(s))
            {
                try
                {
                    return int.Parse(s);
                }
                catch (Exception e)
                {
                    // Non-critical failures such as "12a" or an overflowing "99999999999" fall
                    // through to the default.
                    if (ExceptionHandler.IsCritical(e))
                    {
                        throw;
                    }
                }
            }

            return defaultValue;
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            string s = ConfigurationManager.AppSettings[key];
            if (!string.IsNullOrEmpty(s))
            {
                try
                {
                    // bool.Parse accepts only "true" or "false" (any case), so "1" or "yes"
                    // returns the default.
                    return bool.Parse(s);
                }
                catch (Exception e)
                {
                    if (ExceptionHandler.IsCritical(e))
                    {
                        throw;
                    }
                }
            }

            return defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            string s = ConfigurationManager.AppSettings[key];
            // Unlike the numeric readers, an empty string is returned as is, and only a missing
            // key gives the default.
            if (s != null)
            {
                return s;
            }

            return defaultValue;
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
