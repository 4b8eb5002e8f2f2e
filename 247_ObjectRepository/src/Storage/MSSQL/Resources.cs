/*
 * Finds the embedded resource whose name ends in "resources.resources" and keeps the text before
 * that suffix as a prefix. The static constructor sets this up, and a ResourceManager for prefix
 * plus "Resources" then serves GetString lookups, with optional formatting. GetObject passes a
 * prefixed resource stream to the constructor of a given type.
 */
using System;
using System.Resources;
using System.Reflection;
using System.IO;

namespace ObjectRepository.Storage.MSSQL
{
  internal class Resources
  {

    public Resources()
    { }

    private static ResourceManager
      rm;

    private static Assembly assembly;

    private static string prefix;
    
    internal static string GetString(string name)
    {
      return rm.GetString(name);
    }

    internal static string GetString(string name, params object[] list)
    {
      return string.Format(rm.GetString(name), list);
    }

    private static object GetObject(string name, Type type)
    {
      Stream str = assembly.GetManifestResourceStream(prefix+name);
      return Activator.CreateInstance(type, new object[] { str });
    }

    static Resources()
    {
      assembly = typeof(Resources).Assembly;
      prefix = null;
      string lowerName;
      int i;
      string[] names = assembly.GetManifestResourceNames();
      foreach (string name in names)
      {
        lowerName = name.ToLower();
        i = lowerName.LastIndexOf("resources.resources");
        // The suffix match ignores case. If several names match, the last one sets the prefix. If
        // none match, prefix stays null and the manager's base name becomes plain "Resources".
        if (i >= 0 && i == name.Length - "resources.resources".Length)
          prefix = name.Substring(0, i);
      }      
      rm = new ResourceManager(prefix+"Resources", assembly);
    }
  }
}
