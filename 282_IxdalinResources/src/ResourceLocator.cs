/*
 * Resolves string and object resources from a single name. GetManager splits the name into base
 * name, key and optional assembly. It keeps one ResourceManager per base name and assembly in a
 * concurrent dictionary that all callers share.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace Ixdalin.Resources
{
    /// <summary>
    /// Finds a resource by a name written like a type name: "BaseName.Key, AssemblyName", where
    /// BaseName is the base name of the resource set (e.g. "Ixdalin.HostApplication.Gui.Resources")
    /// and Key the entry in it. Without ", AssemblyName" the loaded assembly that holds
    /// "BaseName.resources" is used.
    /// </summary>
    internal static class ResourceLocator
    {
        private static readonly ConcurrentDictionary<string, ResourceManager> Managers = new ConcurrentDictionary<string, ResourceManager>();

        internal static object GetObject(string name)
        {
            return GetManager(name, out var key).GetObject(key);
        }

        internal static string GetString(string name)
        {
            return GetManager(name, out var key).GetString(key);
        }

        private static ResourceManager GetManager(string name, out string key)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Resource name missing", nameof(name));
            }

            // Only the first comma splits the name. For example, "App.Res.Title, App.Gui" gives
            // the qualified key "App.Res.Title" and the assembly "App.Gui".
            var comma = name.IndexOf(',');
            var qualifiedKey = (comma < 0 ? name : name.Substring(0, comma)).Trim();
            var assemblyName = comma < 0 ? null : name.Substring(comma + 1).Trim();
            // The last dot separates base name and key, so "App.Res.Title" gives base "App.Res"
            // and key "Title". A name with no dot, or with a dot at its start or end, is rejected.
            var dot = qualifiedKey.LastIndexOf('.');
            if (dot <= 0 || dot == qualifiedKey.Length - 1)
            {
                throw new ArgumentException($"Resource name \"{name}\" is not of the form \"BaseName.Key[, Assembly]\"", nameof(name));
            }

            key = qualifiedKey.Substring(dot + 1);
            var baseName = qualifiedKey.Substring(0, dot);
            // The cache key joins base name and assembly, so a name without an assembly gets its
            // own entry ending in a comma. Under contention GetOrAdd may run the factory more than
            // once, but only one manager is kept.
            return Managers.GetOrAdd(baseName + "," + assemblyName,
                                     _ => new ResourceManager(baseName, assemblyName != null ? Assembly.Load(assemblyName) : FindAssembly(baseName)));
        }

        private static Assembly FindAssembly(string baseName)
        {
            var manifestName = baseName + ".resources";
            // Dynamic assemblies are skipped because GetManifestResourceNames is not supported on
            // them, and the first loaded assembly that holds the resource wins.
            var assembly = AppDomain.CurrentDomain.GetAssemblies()
                                    .FirstOrDefault(a => !a.IsDynamic && a.GetManifestResourceNames().Contains(manifestName));
            if (assembly == null)
            {
                throw new MissingManifestResourceException($"No loaded assembly holds the resources \"{manifestName}\"");
            }

            return assembly;
        }
    }
}
