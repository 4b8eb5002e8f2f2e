using System;
using System.IO;
using System.Configuration;
using log4net;

namespace Ixdalin.Vms.Core.DibosManager
{
    // this class holds a FileSystemWatcher that monitors changes to the .config file
    // if the config is changed, then the internal config cfg is re-read on the next access

    internal sealed class UpdatedAppSettings : IConfigurationReader, IDisposable
    {
        private ILog logger = LogManager.GetLogger(typeof(UpdatedAppSettings));

        private static UpdatedAppSettings theAppSettings;

        // this is the configuration object that holds the results of the config cfg
        private volatile bool isDirty;
        private readonly object cfgSyncObject = new object();
        private Configuration cfg;
        private FileSystemWatcher fileWatcher;

        public UpdatedAppSettings()
        {
            // OpenExeConfiguration reads the running executable's config file, and the watcher
            // below watches only that one file.
            cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            fileWatcher = new FileSystemWatcher(Path.GetDirectoryName(cfg.FilePath), Path.GetFileName(cfg.FilePath));

            logger.DebugFormat("watching path \"{0}\" with filter \"{1}\"", fileWatcher.Path, fileWatcher.Filter);
            // LastWrite may fire several times for a single save; each event only sets the flag,
            // so a burst costs one reload.
            fileWatcher.NotifyFilter = NotifyFilters.LastWrite;
            fileWatcher.Changed += this.OnChanged;
            fileWatcher.EnableRaisingEvents = true;
        }

        public void Dispose()
        {
            if(fileWatcher != null)
            {
                fileWatcher.Changed -= this.OnChanged;
                fileWatcher.EnableRaisingEvents = false;
                fileWatcher.Dispose();
                fileWatcher = null;
                GC.SuppressFinalize(this);
            }
        }

        private void OnChanged(object source, FileSystemEventArgs e)
        {
            logger.DebugFormat("file \"{0}\" changed: {1}", e.FullPath, e.ChangeType);
            isDirty = true;
        }

        public int GetInt(string key, int defaultValue)
        {
            KeyValueConfigurationElement value = Cfg.AppSettings.Settings[key];
            if(value == null) return defaultValue;

            try
            {
                // A missing key or a value that int.Parse rejects both yield the default.
                return int.Parse(value.Value);
            }
            catch
            {
                return defaultValue;
            }
        }
        public bool GetBool(string key, bool defaultValue)
        {
            KeyValueConfigurationElement value = Cfg.AppSettings.Settings[key];
            if(value == null) return defaultValue;

            try
            {
                // Accepts "true"/"false" in any letter case, then integers, where "0" is false and
                // "2" is true; anything else gives the default.
                return bool.Parse(value.Value);
            }
            catch { }
            
            // fallback try to interpet the value as integer where != 0 is true
            try
            {
                return int.Parse(value.Value) != 0;
            }
            catch { }

            return defaultValue;
        }

        public string GetString(string key, string defaultValue)
        {
            KeyValueConfigurationElement value = Cfg.AppSettings.Settings[key];
            if(value == null) return defaultValue;
            return value.Value;
        }

        public static IConfigurationReader AppSettings
        {
            get
            {
                // Not locked, so concurrent first accesses can create several instances, each with
                // its own file watcher.
                if (theAppSettings == null)
                {
                    theAppSettings = new UpdatedAppSettings();
                }
                return theAppSettings;
            }
        }

        private Configuration Cfg
        {
            get
            {
                // Fast path with no lock while the file is unchanged.
                if (!isDirty) return cfg;
                logger.Debug("Reloading configuration file after change");

                // this mechanism uses the common ConfigurationManager
                // if however the file is dirty, but still externally locked, 
                // the user gets still the old config.
                lock (cfgSyncObject)
                {
                    try
                    {
                        // Re-checked so only the first waiting thread reloads after a change.
                        if (!isDirty) return cfg;

                        // cfg (= System.Configuration) is not necessarily reloaded
                        // on parameterless invocations OpenExeConfiguration(ConfigurationUserLevel.None)
                        // There may be multiple configs loaded, only the one for 
                        // the process' config is reloaded
                        cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                        // Cleared only after a successful reload. If loading throws, the flag
                        // stays set and the next access retries while still returning the old
                        // config.
                        isDirty = false;
                    }
                    catch (ConfigurationErrorsException ex)
                    {
                        logger.Debug("Error re-reading configuration file after change",ex);
                    }
                }
                return cfg;
            }
        }
    }
}
