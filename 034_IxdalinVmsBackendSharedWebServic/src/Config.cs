/*
 * Reads application settings by key and converts them to string, int, bool or uint, logging and
 * swallowing every failure so callers get a default value instead of an exception. Int32Value
 * builds on Get, and Bool and UIntValue build on Int32Value.
 */
using System;
using System.Configuration;
using log4net;

namespace Ixdalin.Vms.Backend.Shared.WebServiceFramework
{
    public static class Config
    {
        #region Fields

        static ILog logger = LogManager.GetLogger(typeof(Config));
        static AppSettingsReader configurationAppSettings = new AppSettingsReader();

        #endregion Fields

        #region Methods

        /// <summary>
        /// AppSettingsReader.GetValue throws when the key is missing, so a missing key is logged
        /// and yields the empty string.
        /// </summary>
        public static string Get(string name)
        {
            string value = "";
            try
            {
                value = (string)configurationAppSettings.GetValue(name, typeof(string));
            }
            catch (Exception e)
            {
                logger.Error("Exception: " + name, e);
            }

            return value;
        }

        public static int Int32Value(string name)
        {
            int value = 0;

            try
            {
                string sValue = Get(name);
                // A missing key reaches here as the empty string, which fails to parse, so it is
                // logged a second time and yields 0.
                value = Convert.ToInt32(sValue, 10);
            }
            catch (Exception e)
            {
                logger.Error("Exception: " + name, e);
            }

            return value;
        }

        public static bool Bool(string name)
        {
            int nValue = Int32Value(name);

            // Only a numeric value counts: "1" or "-3" give true, while "true" fails to parse and
            // gives false.
            return nValue != 0;
        }

        public static uint UIntValue(string name)
        {
            // The cast is unchecked, so "-1" becomes 4294967295.
            return (uint)Int32Value(name);
        }

        #endregion Methods

        public static string FileName
        {
            get
            {
                return Environment.GetCommandLineArgs()[0] + ".config";
            }
        }
    }
}
