using System;
using System.IO;

namespace Ixdalin.Tests.WcfServices
{
    /// <summary>
    /// Runs a service scenario in an application domain that reads P1's settings (213's app.config), so the
    /// service hosts open the endpoints the central server opens.
    /// </summary>
    public static class P1Domain
    {
        public static T Create<T>() where T : MarshalByRefObject
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var setup = new AppDomainSetup
            {
                ApplicationBase = baseDirectory,
                ConfigurationFile = Path.Combine(baseDirectory, "WcfServices", "ShimWrapper.Managed.exe.config"),
            };
            AppDomain domain = AppDomain.CreateDomain("P1-" + typeof(T).Name, null, setup);
            return (T)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
        }
    }
}
