using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixdalin.Vms.Shared.Infrastructure.Remoting
{
    /// <summary>
    /// In local mode (ConfigurationMode.Local) there are no channels: objects published by name are
    /// kept here and handed out directly, in the same process.
    /// </summary>
    internal static class LocalServiceProvider
    {
        private static readonly Dictionary<string, object> Services = new Dictionary<string, object>();

        public static void RegisterService(string name, object service)
        {
            lock (Services)
            {
                Services[name] = service;
            }
        }

        /// <summary>
        /// Null if no object is published under the name.
        /// </summary>
        public static object GetService(string name)
        {
            lock (Services)
            {
                object service;
                return Services.TryGetValue(name, out service) ? service : null;
            }
        }

        /// <summary>
        /// Removes every name the object is published under; false if it was not published.
        /// </summary>
        public static bool ReleaseService(object service)
        {
            lock (Services)
            {
                var names = Services.Where(entry => ReferenceEquals(entry.Value, service)).Select(entry => entry.Key).ToList();
                foreach (string name in names)
                {
                    Services.Remove(name);
                }
                return names.Count > 0;
            }
        }

        public static void ReleaseAll()
        {
            lock (Services)
            {
                Services.Clear();
            }
        }
    }
}
