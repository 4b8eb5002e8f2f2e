using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Ixdalin.Vms.Client.Shared.Authentication.ManagementServerList.Wpf.Caching
{
    /// <summary>
    /// The local copy of the server list of one enterprise management server, with the version the
    /// server gave it: one XML file per server under the user's local application data. A file
    /// that cannot be read as such raises <see cref="FileFormatException"/>.
    /// </summary>
    public class ConfigurationPersister
    {
        private readonly string filePath;

        public ConfigurationPersister(string managementServerAddress)
        {
            var fileName = new string(managementServerAddress.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
            filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Ixdalin", "ManagementServerList", fileName + ".xml");
        }

        /// <summary>
        /// Null when there is no local copy.
        /// </summary>
        public string GetLocalVersion()
        {
            return Read()?.Version;
        }

        /// <summary>
        /// Both null when there is no local copy.
        /// </summary>
        public void GetLocalServerList(out ServerList serverList, out ColumnNameList columnNameList)
        {
            var cachedServerList = Read();
            serverList = cachedServerList?.ServerList;
            columnNameList = cachedServerList?.ColumnNameList;
        }

        public void SaveData(string version, ServerList serverList, ColumnNameList columnNameList)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            using (var stream = File.Create(filePath))
            {
                new XmlSerializer(typeof(CachedServerList)).Serialize(stream,
                    new CachedServerList { Version = version, ServerList = serverList, ColumnNameList = columnNameList });
            }
        }

        private CachedServerList Read()
        {
            if (!File.Exists(filePath))
            {
                return null;
            }

            try
            {
                using (var stream = File.OpenRead(filePath))
                {
                    return (CachedServerList)new XmlSerializer(typeof(CachedServerList)).Deserialize(stream);
                }
            }
            catch (InvalidOperationException e) when (e.InnerException is XmlException || e.InnerException is FormatException)
            {
                throw new FileFormatException(new Uri(filePath), e.Message, e);
            }
        }

        /// <summary>
        /// The content of a cache file.
        /// </summary>
        public class CachedServerList
        {
            public string Version { get; set; }

            public ServerList ServerList { get; set; }

            public ColumnNameList ColumnNameList { get; set; }
        }
    }
}
