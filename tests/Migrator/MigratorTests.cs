using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Ixdalin.Tests.Migrator
{
    public class MigratorTests
    {
        // P8: the shipped plug-in list creates a database, a second run validates it.
        [Fact]
        public void CreatesThenValidatesDatabaseWithShippedPlugInList()
        {
            var migrator = Assembly.Load("Migrator");
            var plugins = Path.Combine(Path.GetDirectoryName(new Uri(migrator.CodeBase).LocalPath), "plugins.xml");
            var database = Path.Combine(Path.GetTempPath(), "migrator-" + Guid.NewGuid().ToString("N") + ".gartevo");
            try
            {
                Assert.Equal(0, (int)migrator.EntryPoint.Invoke(null, new object[] { new[] { plugins, database } }));
                Assert.True(new FileInfo(database).Length > 0);
                Assert.Equal(0, (int)migrator.EntryPoint.Invoke(null, new object[] { new[] { plugins, database } }));
            }
            finally
            {
                foreach (var f in Directory.GetFiles(Path.GetDirectoryName(database), Path.GetFileName(database) + "*")) File.Delete(f);
            }
        }
    }
}
