using System;
using System.Configuration;
using System.IO;
using System.Linq;

namespace Ixdalin.IoCServiceProvider
{
    /// <summary>
    /// The provider of the services, which push no contexts themselves: it starts with one
    /// context read from the definition files that the application configuration names, e.g.
    /// <code>&lt;appSettings&gt;&lt;add key="ObjectDefinitions" value="Wiring\Server.xml;Wiring\Plugins.xml" /&gt;&lt;/appSettings&gt;</code>
    /// Relative paths are taken from the application's base directory.
    /// </summary>
    public class StackedConfiguredApplicationContextProvider : StackedApplicationContextProvider
    {
        public const string ObjectDefinitionsKey = "ObjectDefinitions";

        public StackedConfiguredApplicationContextProvider()
        {
            string files = ConfigurationManager.AppSettings[ObjectDefinitionsKey] ?? string.Empty;
            PushContext(files.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(file => file.Trim())
                .Where(file => file.Length > 0)
                .Select(file => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file))
                .ToList());
        }
    }
}
