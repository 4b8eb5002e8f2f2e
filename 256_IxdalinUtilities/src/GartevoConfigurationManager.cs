using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// Gives access to configuration sections of the application's configuration file and of
    /// further configuration files that the application adds at start (e.g. a program-only wiring file).
    /// </summary>
    public static class GartevoConfigurationManager
    {
        private static readonly object SyncRoot = new object();

        private static readonly List<System.Configuration.Configuration> AddedConfigurations = new List<System.Configuration.Configuration>();

        /// <summary>
        /// Adds a configuration file whose sections <see cref="GetSection{T}"/> finds from now on.
        /// A relative path is taken from the application's base directory.
        /// </summary>
        public static void AddConfiguration(string configurationFilePath)
        {
            var fileMap = new ExeConfigurationFileMap
            {
                ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, configurationFilePath)
            };
            System.Configuration.Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);

            lock (SyncRoot)
            {
                AddedConfigurations.Add(configuration);
            }
        }

        /// <summary>
        /// Returns the section of the given name (a "group/section" path for sections in a group).
        /// The files added last are searched first, the application's configuration file last;
        /// null when no file has the section or it is not a <typeparamref name="T"/>.
        /// </summary>
        public static T GetSection<T>(string sectionName) where T : class
        {
            lock (SyncRoot)
            {
                for (int i = AddedConfigurations.Count - 1; i >= 0; i--)
                {
                    T section = AddedConfigurations[i].GetSection(sectionName) as T;
                    if (section != null)
                    {
                        return section;
                    }
                }
            }

            return ConfigurationManager.GetSection(sectionName) as T;
        }
    }
}
