/*
 * Checks two pieces of configuration handling. A section in an extra configuration file becomes
 * readable only once that file is added to the manager, and the connection mode switches between a
 * local database file and a remote IP address. The section test writes its own temporary file that
 * declares its own section type.
 */
using System;
using System.Configuration;
using System.IO;
using Ixdalin.Configuration;
using Ixdalin.Utilities;
using Xunit;

namespace Ixdalin.Tests.Foundation
{
    /// <summary>
    /// The temporary file names this type by its assembly-qualified name, so the configuration
    /// system can create it when the section is read.
    /// </summary>
    public class TestWiringSection : ConfigurationSection
    {
        [ConfigurationProperty("start")]
        public string Start => (string)this["start"];
    }

    public class ConfigurationTests
    {
        [Fact]
        public void GetSectionReadsTheSectionOfAnAddedConfigurationFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "cfg-" + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(file,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><configSections>" +
                "<section name=\"TestWiring\" type=\"" + typeof(TestWiringSection).AssemblyQualifiedName + "\" />" +
                "</configSections><TestWiring start=\"Bootstrap\" /></configuration>");
            try
            {
                // Before the file is added, the section is unknown and null is expected rather
                // than an exception, which also proves that the later value comes from the added
                // file.
                Assert.Null(GartevoConfigurationManager.GetSection<TestWiringSection>("TestWiring"));

                GartevoConfigurationManager.AddConfiguration(file);

                Assert.Equal("Bootstrap", GartevoConfigurationManager.GetSection<TestWiringSection>("TestWiring").Start);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void FileConnectionSwitchesToLocalModeAndIpConnectionBack()
        {
            // Each setter also changes Local, so the asserts check both the mode flag and the
            // stored target.
            ConfigurationMode.SetFileConnection("Elements.gartevo");
            Assert.True(ConfigurationMode.Local);
            Assert.Equal("Elements.gartevo", ConfigurationMode.LocalDatabase);

            ConfigurationMode.SetIpConnection("127.0.0.1");
            Assert.False(ConfigurationMode.Local);
            Assert.Equal("127.0.0.1", ConfigurationMode.RemoteIp);
        }
    }
}
