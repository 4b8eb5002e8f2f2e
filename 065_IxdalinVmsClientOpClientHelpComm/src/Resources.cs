namespace Ixdalin.Vms.Client.OpClient.HelpCommand
{
  using System.Reflection;
  using System;
  using System.Resources;

  /// <summary>
  /// Provides access to resources.
  /// </summary>
  [System.Diagnostics.CodeAnalysis.SuppressMessage(
    "Microsoft.Design",
    "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
  internal class Resources
  {
    private static ResourceManager rm;
    private static Assembly assembly;
    private static string prefix;

#pragma warning disable SA1600
    #region Public

    internal static string ShowHelp => GetString("ShowHelp");

    #endregion

    #region Internal

    /// <summary>
    /// Gets the specified string for the current culture.
    /// </summary>
    /// <param name="name">name of the resource</param>
    /// <returns>resource as string</returns>
    internal static string GetString(string name)
    {
      // The strings come from the current UI culture and fall back to neutral resources; an
      // unknown name gives null.
      return rm.GetString(name);
    }

    /// <summary>
    /// Gets the format string for the current culture and formats it with the given parameters.
    /// </summary>
    /// <param name="name">name of the resource</param>
    /// <param name="list">parameter list.</param>
    /// <returns>formatted resource string</returns>
    internal static string GetString(string name, params object[] list)
    {
      // The resource text must be a valid format string whose placeholders fit the given list.
      return string.Format(rm.GetString(name), list);
    }

    /// <summary>
    /// Gets the specified object for the current culture.
    /// </summary>
    /// <param name="name">name of the resource</param>
    /// <param name="type">type to be returned.</param>
    /// <returns>resource as object</returns>
    private static object GetObject(string name, Type type)
    {
      var stream = assembly.GetManifestResourceStream(prefix + name);

      // The type needs a public constructor that takes a single stream.
      return Activator.CreateInstance(type, stream);
    }

    #endregion
#pragma warning restore SA1600
    static Resources()
    {
      assembly = typeof(Resources).Assembly;
      prefix = null;

      // read resource prefix from assembly file.
      var assemblyResources = assembly.GetManifestResourceNames();
      foreach (var assemblyResource in assemblyResources)
      {
        int ipos = assemblyResource.ToLower().LastIndexOf("resources.resources");
        // Nineteen is the length of "resources.resources", so this matches only names ending in
        // it; the last match wins, and with none the prefix stays null.
        if (ipos >= 0 && ipos == assemblyResource.Length - 19)
        {
          prefix = assemblyResource.Substring(0, ipos);
        }
      }

      // The manager name is the found prefix plus "Resources", which is the base name of the
      // embedded resources file.
      rm = new ResourceManager(prefix + "Resources", assembly);
    }
  }
}
