using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Ixdalin.RuntimeExtension.Attributes;
using log4net;

namespace Ixdalin.RuntimeExtension
{
  #region XmlBatchLoader

  /// <summary>
  /// Loads the plug-ins named in an XML plug-in list and notifies them through their
  /// [RxEntryPoint] methods.
  /// </summary>
  /// <remarks>
  /// Plug-in list format: one PlugIn element per plug-in assembly under the PlugIns root,
  /// loaded in the order written. A relative path is taken relative to the list's folder.
  /// <code>
  /// &lt;?xml version="1.0" encoding="utf-8"?&gt;
  /// &lt;PlugIns&gt;
  ///   &lt;PlugIn Assembly="ObjectRepository.Packages.dll" /&gt;
  ///   &lt;PlugIn Assembly="ObjectRepository.Vms.dll" /&gt;
  /// &lt;/PlugIns&gt;
  /// </code>
  /// </remarks>
  public class XmlBatchLoader
  {
    private const string PlugInElement = "PlugIn";
    private const string AssemblyAttribute = "Assembly";

    private static readonly ILog logger = LogManager.GetLogger( typeof( XmlBatchLoader ) );

    /// <summary>
    /// Entry methods whose Load succeeded, in load order; Unload notifies them in reverse.
    /// </summary>
    private readonly List<KeyValuePair<string, MethodInfo>> loadedEntries = new List<KeyValuePair<string, MethodInfo>>();

    /// <summary>
    /// Loads every plug-in of the list, in list order. The first plug-in that fails stops
    /// the batch; the plug-ins loaded before it stay loaded.
    /// </summary>
    public void Load( string plugInListFile )
    {
      foreach( string plugIn in LoadPlugInList( plugInListFile ) )
      {
        LoadPlugIn( plugIn );
      }
    }

    /// <summary>
    /// Reads a plug-in list.
    /// </summary>
    /// <returns>The plug-in assembly paths in list order, relative ones resolved against the list's folder.</returns>
    public string[] LoadPlugInList( string plugInListFile )
    {
      XmlDocument doc = new XmlDocument();
      try
      {
        doc.Load( plugInListFile );
      }
      catch( System.Exception e )
      {
        throw new PlugInException( string.Format( "Plug-in list '{0}' can't be read: {1}", plugInListFile, e.Message ), e );
      }

      string folder = Path.GetDirectoryName( Path.GetFullPath( plugInListFile ) );
      List<string> plugIns = new List<string>();
      foreach( XmlElement element in doc.DocumentElement.GetElementsByTagName( PlugInElement ) )
      {
        string assembly = element.GetAttribute( AssemblyAttribute ).Trim();
        if( assembly.Length == 0 )
        {
          throw new PlugInException( string.Format( "Plug-in list '{0}' has a PlugIn entry without an Assembly.", plugInListFile ) );
        }
        plugIns.Add( Path.Combine( folder, assembly ) );
      }
      return plugIns.ToArray();
    }

    /// <summary>
    /// Loads a plug-in assembly and sends Message.Load to each of its [RxEntryPoint] methods.
    /// </summary>
    public void LoadPlugIn( string plugIn )
    {
      Assembly assembly;
      MethodInfo[] entries;
      try
      {
        assembly = Assembly.LoadFrom( plugIn );
        entries = FindEntryPoints( assembly );
      }
      catch( ReflectionTypeLoadException e )
      {
        System.Exception cause = e.LoaderExceptions.FirstOrDefault( x => x != null ) ?? e;
        throw new PlugInException( string.Format( "Plug-in '{0}' can't be loaded: {1}", plugIn, cause.Message ), e );
      }
      catch( System.Exception e )
      {
        throw new PlugInException( string.Format( "Plug-in '{0}' can't be loaded: {1}", plugIn, e.Message ), e );
      }

      if( entries.Length == 0 )
      {
        throw new PlugInException( string.Format( "Plug-in '{0}' has no [RxEntryPoint] method.", plugIn ) );
      }

      foreach( MethodInfo entry in entries )
      {
        logger.InfoFormat( "Loading plug-in {0} ({1}.{2})", plugIn, entry.DeclaringType.FullName, entry.Name );
        if( !Notify( plugIn, entry, Message.Load ) )
        {
          throw new PlugInException( string.Format( "Plug-in '{0}' failed to load: {1}.{2} returned false.", plugIn, entry.DeclaringType.FullName, entry.Name ) );
        }
        loadedEntries.Add( new KeyValuePair<string, MethodInfo>( plugIn, entry ) );
      }
    }

    /// <summary>
    /// Sends Message.Unload to every loaded plug-in, last loaded first.
    /// </summary>
    public void Unload()
    {
      while( loadedEntries.Count > 0 )
      {
        KeyValuePair<string, MethodInfo> loaded = loadedEntries[loadedEntries.Count - 1];
        loadedEntries.RemoveAt( loadedEntries.Count - 1 );

        logger.InfoFormat( "Unloading plug-in {0}", loaded.Key );
        if( !Notify( loaded.Key, loaded.Value, Message.Unload ) )
        {
          logger.WarnFormat( "Plug-in {0} ({1}.{2}) reported a failed unload.", loaded.Key, loaded.Value.DeclaringType.FullName, loaded.Value.Name );
        }
      }
    }

    /// <summary>
    /// The static methods of the assembly marked [RxEntryPoint]; each must match
    /// bool Entry( Message msg, object data ).
    /// </summary>
    private static MethodInfo[] FindEntryPoints( Assembly assembly )
    {
      const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
      List<MethodInfo> entries = new List<MethodInfo>();
      foreach( Type type in assembly.GetTypes() )
      {
        foreach( MethodInfo method in type.GetMethods( flags ) )
        {
          if( !method.IsDefined( typeof( RxEntryPointAttribute ), false ) )
          {
            continue;
          }
          ParameterInfo[] parameters = method.GetParameters();
          if( method.ReturnType != typeof( bool ) || parameters.Length != 2 ||
              parameters[0].ParameterType != typeof( Message ) || parameters[1].ParameterType != typeof( object ) )
          {
            throw new PlugInException( string.Format( "[RxEntryPoint] {0}.{1} is not bool {1}( Message msg, object data ).", type.FullName, method.Name ) );
          }
          entries.Add( method );
        }
      }
      return entries.ToArray();
    }

    /// <summary>
    /// Calls an entry method; an exception it throws comes back as a PlugInException that
    /// carries it.
    /// </summary>
    private static bool Notify( string plugIn, MethodInfo entry, Message msg )
    {
      try
      {
        return (bool)entry.Invoke( null, new object[] { msg, null } );
      }
      catch( TargetInvocationException e )
      {
        System.Exception cause = e.InnerException ?? e;
        throw new PlugInException( string.Format( "Plug-in '{0}' failed on {1}: {2}", plugIn, msg, cause.GetBaseException().Message ), cause );
      }
    }
  }

  #endregion
}
